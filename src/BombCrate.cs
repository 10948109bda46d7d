using UnityEngine;

/// <summary>
/// An exploding box: a bullet or grenade that hits it sets off its explosion.
/// </summary>
public class BombCrate : MonoBehaviour
{
    [SerializeField]
    private Explosion explode;
    public float damage = 60f;

    public void Blow(CharacterInformation attacker)
    {
        explode.SetDamager(attacker, damage);
        explode.transform.parent = null;
        explode.Explode();
        Destroy(explode.gameObject, 4);
        Destroy(gameObject);
    }
}
