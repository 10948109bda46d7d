/*
 * A Bullet subclass that acts on collision. Touching a KillOnTouch object removes it without
 * exploding. Hitting a CharacterPart explodes it. Hitting a BombCrate sets off the crate instead.
 * Other contacts use up bounces until the count reaches zero and it explodes.
 */
using UnityEngine;

public class Grenade : Bullet {

    [SerializeField]
    private int bounceCount;
    [SerializeField]
    private Explosion explode;

    /// <summary>
    /// An empty override, so the base class's per-step behaviour does not run for grenades.
    /// </summary>
    protected override void FixedUpdate()
    {

    }

    protected override void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.CompareTag("KillOnTouch"))
        {
            Destroy(gameObject);
        }
        else
        {
            // Every non-kill contact uses up one bounce. Contacts with a rigidbody never explode
            // on a zero count, though.
            bounceCount--;

            if (collision.rigidbody)
            {
                Rigidbody rig = collision.rigidbody;
                CharacterPart part = rig.GetComponent<CharacterPart>();
                BombCrate crate = rig.GetComponent<BombCrate>();
                if (part != null)
                {
                    Boom();
                }
                else if(crate != null)
                {
                    crate.Blow(shooter);
                }
            }
            else if (bounceCount <= 0)
            {
                Boom();
            }
        }


    }

    void Boom()
    {
        explode.SetDamager(shooter, damage);
        // The explosion is detached so it survives the grenade being destroyed. It is then removed
        // after 4 seconds.
        explode.transform.parent = null;
        explode.Explode();
        Destroy(explode.gameObject,4);
        Destroy(gameObject);
    }
}
