/*
 * Deals a fixed 15 damage to a struck body part when a punching limb hits fast enough during a
 * punch.
 */
using UnityEngine;

public class CharacterPunch : MonoBehaviour
{
	public AimHelper aimHelper;
	private CharacterFighting fighting;
	public bool isSetPunch = false;
	private CharacterInformation info;

	public float forceMultiplier = 1f;

	private void Awake()
	{
		fighting = GetComponentInParent<CharacterFighting>();
		info = GetComponentInParent<CharacterInformation>();
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.relativeVelocity.magnitude < 5f)
			return;

		// Short punches (punchTime under 1) count only within 0.2 seconds of the punch, long ones
		// (over 1) only while swinging.
		if (fighting.sincePunch > 0.2f && fighting.punchTime < 1 || (fighting.punchTime > 1 && !fighting.isSwinging) || !isSetPunch)
			return;

		if (!collision.rigidbody)
		{
			fighting.stopHit = true;
			fighting.sincePunch = 0;
			return;
		}
		if (!info.isAlive)
			return;

		float damage = 15f;

		Rigidbody rig = collision.rigidbody;
		CharacterPart part = rig.GetComponent<CharacterPart>();
		// Example: forceMultiplier 1 gives 1125 times the aim vector.
		Vector3 force = damage * forceMultiplier * aimHelper.Value * 75f;
		if (part != null)
			part.TakeDamage(damage, info, force);
	}
}
