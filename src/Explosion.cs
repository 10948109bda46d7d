using UnityEngine;

/// <summary>
/// Hurts and pushes away every stickman part within its radius when it goes off.
/// </summary>
public class Explosion : MonoBehaviour
{
    public float radius = 3f;
    public float force = 800f;
    public ParticleSystem effect;

    private CharacterInformation shooter;
    private float damage;

    public void SetDamager(CharacterInformation shooter, float damage)
    {
        this.shooter = shooter;
        this.damage = damage;
    }

    public void Explode()
    {
        effect.Play();
        foreach (Collider col in Physics.OverlapSphere(transform.position, radius))
        {
            CharacterPart part = col.GetComponent<CharacterPart>();
            if (part != null)
                part.TakeDamage(damage, shooter, (col.transform.position - transform.position).normalized * force);
        }
    }
}
