using UnityEngine;

/// <summary>
/// A shot: flies straight along its forward and is spent on the first thing it hits.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float speed = 40f;
    public float pushForce = 300f;

    protected float damage;
    protected CharacterInformation shooter;

    public Rigidbody body
    {
        get { return GetComponent<Rigidbody>(); }
    }

    public void SetBullet(float damage, CharacterInformation shooter)
    {
        this.damage = damage;
        this.shooter = shooter;
    }

    protected virtual void FixedUpdate()
    {
        body.velocity = transform.forward * speed;
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.rigidbody != null)
        {
            CharacterPart part = collision.rigidbody.GetComponent<CharacterPart>();
            BombCrate crate = collision.rigidbody.GetComponent<BombCrate>();
            if (part != null)
                part.TakeDamage(damage, shooter, transform.forward * pushForce);
            else if (crate != null)
                crate.Blow(shooter);
        }
        // Whatever it hits, a kill border included, the bullet is gone.
        Destroy(gameObject);
    }
}
