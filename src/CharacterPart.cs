/*
 * Handles collisions and damage for one body part of a character. Touching a KillOnTouch object
 * deals lethal damage with no attacker and plays a fallout effect turned by the object's name;
 * touching an unowned weapon while empty-handed picks it up. TakeDamage forwards damage to the
 * parent CharacterHealth, marking it a headshot when this part is the head, then pushes the part.
 */
using UnityEngine;

/// <summary>
/// 角色部位
/// </summary>
public class CharacterPart : MonoBehaviour
{
	[SerializeField] private bool isHead;
	public float multiplier = 1f;
	public float physicsMultiplier = 1f;
	public float weakness = 1f;
	public float gunHp = 1f;

	private float maxHp;
	private CharacterFighting fighting;
	private Rigidbody rig;
	private Vector3 lastVelocity;
	public bool isGun = false;
	float currentGunHp;

	public CharacterPart[] parts;
	private CharacterHealth health;

	private void Start()
	{
		fighting = GetComponentInParent<CharacterFighting>();
		health = GetComponentInParent<CharacterHealth>();
		rig = GetComponent<Rigidbody>();
		rig.maxAngularVelocity = 30;
	}

	private void OnEnable()
	{
		currentGunHp = gunHp;
	}

	private void LateUpdate()
	{
		lastVelocity = rig.velocity;
	}


	private void OnCollisionEnter(Collision collision)
	{
		if (!health.GetComponent<CharacterInformation>().isAlive)
			return;

		if (collision.gameObject.CompareTag("KillOnTouch"))
		{
			// 1000 passes the health cooldown filter, and with a null attacker the kill is
			// credited to a recent attacker.
			health.TakeDamage(1000, null, false);
			Vector3 hipPos = health.GetComponent<CharacterInformation>().mainRig.position;
			if (collision.gameObject != null)
			{
				// The object's name picks the effect rotation about x: Left 180, Right 0, Top 90
				// and Bottom -90 degrees.
				if (collision.gameObject.name.Equals("Left"))
				{
					health.GetComponent<CharacterParticles>().PlayFalloutEffect(collision.contacts[0].point, new Vector3(180, 0, 0));
				}
				else if (collision.gameObject.name.Equals("Right"))
				{
					health.GetComponent<CharacterParticles>().PlayFalloutEffect(collision.contacts[0].point, new Vector3(0, 0, 0));
				}
				else if (collision.gameObject.name.Equals("Top"))
				{
					health.GetComponent<CharacterParticles>().PlayFalloutEffect(collision.contacts[0].point, new Vector3(90, 0, 0));
				}
				else if (collision.gameObject.name.Equals("Bottom"))
				{
					health.GetComponent<CharacterParticles>().PlayFalloutEffect(collision.contacts[0].point, new Vector3(-90, 0, 0));
				}
			}
		}
		else
		{
			if (collision.rigidbody != null)
			{
				Weapon weapon = collision.rigidbody.gameObject.GetComponent<Weapon>();
				if (weapon != null)
				{
					if (!fighting.hasWeapon && !weapon.owner)
					{
						fighting.PickupWeapon(weapon, false);
					}
				}
			}
		}
	}

	public void TakeDamage(float damage, CharacterInformation info, Vector3 force)
	{
		health.TakeDamage(damage, info, isHead);
		// The force is applied as an instant impulse to this part only, not to the whole body.
		rig.AddForce(force, ForceMode.Impulse);
		health.GetComponent<CharacterParticles>().PlayTakeDamageEffect(transform.position, force);
	}
}
