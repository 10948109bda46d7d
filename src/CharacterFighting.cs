using UnityEngine;

/// <summary>
/// Punches with the hands in turn, or fires the weapon in hand at the aim target.
/// </summary>
public class CharacterFighting : MonoBehaviour
{
	public CharacterPunch[] punches;
	/// <summary>
	/// Length of a swing and the wait before the next punch.
	/// </summary>
	public float punchTime = 0.5f;
	public float punchForce = 40f;
	public float sincePunch = 10f;
	public bool isSwinging;
	public bool stopHit;

	private Weapon weapon;
	private int punchHand;
	private CharacterInformation info;
	private CharacterParticles particles;

	public bool hasWeapon
	{
		get { return weapon != null; }
	}

	private bool isPlayer
	{
		get { return info == Game.instance.playerController.info; }
	}

	private void Awake()
	{
		info = GetComponent<CharacterInformation>();
		particles = GetComponent<CharacterParticles>();
	}

	private void Update()
	{
		sincePunch += Time.deltaTime;
		// A swing ends after punchTime, or early when the fist hits something solid.
		if (isSwinging && (stopHit || sincePunch >= punchTime))
		{
			isSwinging = false;
			foreach (CharacterPunch punch in punches)
				punch.isSetPunch = false;
		}
	}

	public void Attack()
	{
		if (!info.isAlive || info.freeze)
			return;

		if (hasWeapon)
		{
			if (weapon.Shoot(info.aimHelper.aimTarget.position) && isPlayer)
				Game.instance.dailyMission.AddMissionProgress(MissionType.Shoot, 1);
			return;
		}

		if (isSwinging || sincePunch < punchTime)
			return;

		CharacterPunch hand = punches[punchHand];
		punchHand = (punchHand + 1) % punches.Length;
		sincePunch = 0;
		stopHit = false;
		isSwinging = true;
		hand.isSetPunch = true;
		hand.GetComponent<Rigidbody>().AddForce(info.aimHelper.Value * punchForce, ForceMode.VelocityChange);

		info.PlaySwing();
		particles.PlayPunchEffect(hand.transform.position, info.aimHelper.aimTarget.position);
	}

	public void PickupWeapon(Weapon newWeapon, bool forcePick)
	{
		// A weapon someone holds is never taken; a forced pick drops the one in hand first.
		if (newWeapon.owner != null)
			return;
		if (hasWeapon)
		{
			if (!forcePick)
				return;
			DropWeapon();
		}

		weapon = newWeapon;
		weapon.owner = info;
		weapon.transform.SetParent(info.holderRig.transform);
		weapon.transform.localPosition = Vector3.zero;

		info.PlayPickup();
		if (isPlayer)
			Game.instance.dailyMission.AddMissionProgress(MissionType.PickUpWeapon, 1);
	}

	public void DropWeapon()
	{
		if (weapon == null)
			return;
		weapon.owner = null;
		weapon.transform.SetParent(null);
		weapon = null;
	}
}
