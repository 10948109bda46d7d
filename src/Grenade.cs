using UnityEngine;

public class Grenade : Bullet {

    [SerializeField]
    private int bounceCount;
    [SerializeField]
    private Explosion explode;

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
            bounceCount--;

            if (collision.rigidbody)
            {
                Rigidbody _rigid = collision.rigidbody;
                CharacterPart _cp = _rigid.GetComponent<CharacterPart>();
                BombCrate _bc = _rigid.GetComponent<BombCrate>();
                if (_cp != null)
                {
                    Boom();
                }
                else if(_bc != null)
                {
                    _bc.Blow(shooter);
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
        explode.transform.parent = null;
        explode.Explode();
        Destroy(explode.gameObject,4);
        Destroy(gameObject);
    }
}
