/*
 * Holds a ragdoll character's shared state: alive and grounded flags, movement timers, stats,
 * sounds and the rigidbodies that make up the body. Awake adds an AudioSource and gathers the
 * child rigidbodies, Start gathers the ground-checking parts, and Update ticks the timers and
 * recomputes grounding from those parts each frame. Other components read these fields and call
 * the sound, color, heal, immortality and freeze helpers, several of which reach the sibling
 * CharacterParticles and CharacterHealth components.
 */
using UnityEngine;
using System.Collections;

public class CharacterInformation : MonoBehaviour
{
	public bool isAlive = false;
	public bool isGrounded = false;
	public float sinceGrounded;
	public float isFallen = 0;
	public float shortestDistanceFromHeadToGround = 0;
	public float sinceJumped = 0;
	public bool freeze = false;
	public int jumpTick = 0;
	public float sinceWall = 1f;
	Vector3 landPosition = Vector3.zero;
	public Vector3 wallNormal = Vector3.zero;
	PartCheckCollision[] groundCheckers;
	public Transform headTransform;
	public Rigidbody mainRig;
	public Rigidbody holderRig;
	Rigidbody[] rigidbodies;

	[SerializeField] CharacterRenderer characterRenderer;
	public TweenPosition tweener;
	Coroutine cImmo;

	public bool isDemo = false;

	[Header("Stats")]
	public int kills;
	public int headShots;
	public int waves;

	private AudioSource source;
	public AudioClip gethit;
	public AudioClip jump;
	public AudioClip pickup;
	public AudioClip swing;
	public AudioClip die;


	public GameObject crown;

	public void PlayGetHit()
	{
		// A menu visual controller that forbids sound silences this, otherwise it plays only if
		// the persisted sound setting is on; the other Play methods use the same gate.
		if (menuVisual != null && !menuVisual.CanPlaySound())
			return;
		if (PersistenData.Sound)
			source.PlayOneShot(gethit);
	}

	public void PlayJump()
	{
		if (menuVisual != null && !menuVisual.CanPlaySound())
			return;
		if (PersistenData.Sound)
			source.PlayOneShot(jump);
	}

	public void PlayPickup()
	{
		if (menuVisual != null && !menuVisual.CanPlaySound())
			return;
		if (PersistenData.Sound)
			source.PlayOneShot(pickup);
	}

	public void PlaySwing()
	{
		if (menuVisual != null && !menuVisual.CanPlaySound())
			return;
		if (PersistenData.Sound)
			source.PlayOneShot(swing);
	}

	public void PlayDie()
	{
		if (menuVisual != null && !menuVisual.CanPlaySound())
			return;
		if (PersistenData.Sound)
			source.PlayOneShot(die);
	}

	private void Awake()
	{
		if (crown != null)
			crown.SetActive(false);
		source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = false;
		rigidbodies = GetComponentsInChildren<Rigidbody>();
		aimHelper = GetComponentInChildren<AimHelper>();
	}

	private void Start()
	{
		groundCheckers = GetComponentsInChildren<PartCheckCollision>();

		foreach (Rigidbody rig in rigidbodies)
		{
			rig.maxAngularVelocity = 20;
		}
	}

	private void Update()
	{
		// While dead the counter is pinned to -10 before the increment, so it sits just above -10
		// until Respawn sets it to 0.
		if (!isAlive)
		{
			isFallen = -10;
		}

		CheckIfGrounded();

		isFallen += Time.deltaTime;
		sinceJumped += Time.deltaTime;
		sinceWall += Time.deltaTime;

		if (!isGrounded) sinceGrounded += Time.deltaTime;
		else
		{
			sinceGrounded = 0;
		}

		if (this == Game.instance.playerController.info)
		{
			// The player's body speed divided by 250 is added to run progress each frame; a speed
			// of 10 adds 0.04.
			Game.instance.dailyMission.AddMissionProgress(MissionType.Run, mainRig.velocity.magnitude / 250f);
		}
	}

	private void CheckIfGrounded()
	{
		int length = groundCheckers.Length;
		// Recomputed each frame; a touching part counts only once more than 0.2 seconds have
		// passed since the last jump, so the body is not grounded right after takeoff.
		isGrounded = false;

		for (int i = 0; i < length; i++)
		{
			if (groundCheckers[i].isGrounded)
			{
				float dist = Vector3.Distance(headTransform.position, groundCheckers[i].collisionPosition);
				// While isGrounded is still false, every touching part overwrites the stored
				// distance and landing point; once it is true, a part replaces them only when
				// closer to the head.
				if (dist < shortestDistanceFromHeadToGround || !isGrounded)
				{
					shortestDistanceFromHeadToGround = dist;
					landPosition = groundCheckers[i].collisionPosition;
				}
				if (sinceJumped > 0.2f)
				{
					isGrounded = true;
				}
			}
		}
	}

	public void SetColor(Color c)
	{
		characterRenderer.SetColor(c, true);
		GetComponent<CharacterParticles>().SetParticleColors(c);
	}

	public void Heal()
	{
		GetComponent<CharacterParticles>().PlayHealthEffect(mainRig.position);
		GetComponent<CharacterHealth>().HealStickman();
	}

	public void Immortal(float duration)
	{
		// Stopping the earlier coroutine keeps its timer from turning damage back on before the
		// new duration ends.
		if (cImmo != null)
			StopCoroutine(cImmo);

		cImmo = StartCoroutine(coroImmortal(duration));
	}

	IEnumerator coroImmortal(float duration)
	{
		GetComponent<CharacterParticles>().PlayImmoEffect();
		GetComponent<CharacterHealth>().CanTakeDamage = false;

		yield return new WaitForSeconds(duration);

		GetComponent<CharacterParticles>().StopImmoEffect();
		GetComponent<CharacterHealth>().CanTakeDamage = true;
	}

	public void Freeze(bool enableCollider = false)
	{
		// Makes every body part kinematic and sets its collider to enableCollider; DeFreeze undoes
		// this and always re-enables colliders.
		freeze = true;
		foreach (Rigidbody rig in rigidbodies)
		{
			if (rig != null)
			{
				rig.isKinematic = true;
				rig.GetComponent<Collider>().enabled = enableCollider;
			}
		}
	}

	public void DeFreeze()
	{
		freeze = false;
		foreach (Rigidbody rig in rigidbodies)
		{
			if (rig != null)
			{
				rig.isKinematic = false;
				rig.GetComponent<Collider>().enabled = true;
			}
		}
	}

	public void ShowHit()
	{
		characterRenderer.FlashColorOnHit();
	}

	public MenuVisualEffectController menuVisual;

	public LayerMask playerLayer;

	public AimHelper aimHelper;
}
