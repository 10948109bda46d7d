/*
 * A gun that its owner fires through Shoot. Awake and Start set up audio, colliders, render order,
 * ammo and the muzzle particles. Update tracks the cooldown, and FixedUpdate turns the rigidbody
 * toward the owner's aim while there is an owner. Shoot spends ammo by attack type, spawns bullets
 * or a grenade at the muzzle and pushes the weapon and owner back. When ammo reaches zero or
 * below, the owner drops the weapon and it is destroyed a second later. Shop prices sit in fields;
 * the upgrade level is kept in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;


public enum Weapon_Attack_Type
{
    Single,
    Multiple,
    Burst,
    Grenade,
    Bounce
}

public class Weapon : MonoBehaviour
{
    public int id;
    public string itemName;
    public int priceCoin;
    public string priceInapp;
    public int baseAmmo;
    public int priceUpgrade;
    public int upgradeAmmo;
    public string sprName;
    public string sku;

    public float damage;
    public float shootCooldown;
    public float recoilForce;
    private float sinceShoot;

    [SerializeField]
    private Weapon_Attack_Type attackType;


    private bool canShoot;


    public Transform muzzleTransform;
    public Bullet bulletPrefab;
    public Grenade grenadePrefab;

    public CharacterInformation owner;
    private int currentAmmo;


    private ParticleSystem muzzleFlash;

    [Header("For multiple shot")]
    [SerializeField]
    private int multipleShotCount;


    [Header("For burst shot")]
    [SerializeField]
    private int burstShotCount;

    #region Public properties
    public bool CanBuyWithCoin
    {
        get
        {
            return priceCoin > 0;
        }
    }

    public bool CanBuyWithInapp
    {
        get
        {
            // priceInapp must be integer text: Convert.ToInt32 throws FormatException on other
            // text and returns 0 for null.
            return Convert.ToInt32(priceInapp) > 0;
        }
    }

    public string PrefKey
    {
        get
        {
            // The level is stored per id, so id 3 uses key Weapon3; a missing key reads as 0.
            return "Weapon" + id;
        }
    }

    public int Level
    {
        get
        {
            return PlayerPrefs.GetInt(PrefKey, 0);
        }

        set
        {
            // Clamped before saving, so setting 12 stores 9 and setting -1 stores 0.
            value = Mathf.Clamp(value, 0, 9);
            PlayerPrefs.SetInt(PrefKey, value);
        }
    }

    public int MaxAmmo
    {
        get
        {
            // Example: baseAmmo 10, upgradeAmmo 5 and Level 3 give 25 rounds.
            return baseAmmo + Level * upgradeAmmo;
        }
    }

    public Rigidbody body
    {
        get
        {
            // Looked up on each access; the weapon needs a Rigidbody on the same object.
            return GetComponent<Rigidbody>();
        }
    }
    #endregion

    private AudioSource source;
    public AudioClip shootSound;
    public Collider[] cols;
    private void Awake()
    {
        source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = false;

        cols = GetComponentsInChildren<Collider>();
        // Only the first renderer found moves to sorting layer Top at order 100.
        Renderer rend = GetComponentInChildren<Renderer>();
        if (rend != null)
        {
            rend.sortingLayerName = "Top";
            rend.sortingOrder = 100;
        }
    }
    private void Start()
    {
        body.maxAngularVelocity = 15f;
        // Ammo is filled once here from the Level at that moment; later upgrades do not change
        // this weapon's rounds.
        currentAmmo = MaxAmmo;


        muzzleFlash = GetComponentInChildren<ParticleSystem>();
        // A ParticleSystem must exist in the children, since Shoot plays it on every shot.
        muzzleFlash.useAutoRandomSeed = true;
    }

    private void Update()
    {
        sinceShoot += Time.deltaTime;

        // Shooting is allowed once more than shootCooldown seconds have passed since the last
        // shot. sinceShoot starts at 0, so a new weapon also waits one cooldown.
        canShoot = sinceShoot > shootCooldown;
    }

    private void FixedUpdate()
    {
        if (owner != null)
        {
            // The sign depends on the side on which the aim target's local z lies, and flips the
            // reference axis a. The torque runs along cross(up, a) and is scaled by the angle in
            // degrees, so it turns the weapon's up axis toward a, harder the further off it is.
            // Without an owner the weapon is left to physics.
            float sign = -Mathf.Sign(owner.aimHelper.aimTarget.localPosition.z);
            Vector3 a = Vector3.Cross(transform.right * sign, -Vector3.right);
            float d = Vector3.Angle(transform.up, a);
            Vector3 dir = Vector3.Cross(transform.up, a);

            body.AddTorque((dir * d) * 500, ForceMode.Acceleration);
        }
    }

    /// <summary>
    /// Return true if shoot successfully, otherwise false
    /// </summary>
    public bool Shoot(Vector3 target)
    {
        // Both the cooldown and at least one round are needed; otherwise nothing fires and false
        // is returned.
        if (canShoot && currentAmmo > 0)
        {
            if (PersistenData.Sound)
            {
                source.PlayOneShot(shootSound);
            }
            muzzleFlash.Play();

            switch (attackType)
            {
                case Weapon_Attack_Type.Single:
                    currentAmmo--;
                    SingleShoot();
                    break;
                case Weapon_Attack_Type.Multiple:
                    currentAmmo--;
                    MultipleShoot(multipleShotCount);
                    break;
                case Weapon_Attack_Type.Burst:
                    // A burst takes all its rounds at once, so 2 rounds left and a burst of 3
                    // gives -1 and still fires all three.
                    currentAmmo -= burstShotCount;
                    BurstShoot(burstShotCount);
                    break;
                case Weapon_Attack_Type.Grenade:
                    currentAmmo--;
                    GrenadeShoot();
                    break;
                case Weapon_Attack_Type.Bounce:
                    currentAmmo--;
                    BounceShoot();
                    break;
                default:
                    Debug.LogWarning("Why here?");
                    break;
            }

            sinceShoot = 0;

            // Reaching zero or below drops and destroys the weapon right after firing, and the
            // call still returns true.
            if (currentAmmo <= 0)
            {
                DropAndDestroy();
            }

            return true;
        }

        return false;
    }

    private void SingleShoot()
    {
        Bullet bullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
        bullet.SetBullet(damage, owner);

        RecoilForce();
    }

    private void MultipleShoot(int count)
    {
        RecoilForce();

        for (int i = 0; i < count; i++)
        {
            Bullet bullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
            bullet.SetBullet(damage, owner);
            // Bullets spread 10 degrees apart about the local x axis, centred by integer division.
            // 5 bullets get -20, -10, 0, 10 and 20; 4 bullets get -20, -10, 0 and 10.
            bullet.transform.Rotate(new Vector3((i - count / 2) * 10, 0, 0));

        }

        // On top of RecoilForce, the owner's mainRig gets a push of 20 times recoilForce.
        owner.mainRig.AddForce(-muzzleTransform.forward * recoilForce * 20, ForceMode.Impulse);
    }

    private void BurstShoot(int count)
    {
        StartCoroutine(coroBurstShot(count));
    }

    IEnumerator coroBurstShot(int count)
    {
        // The pull that empties the weapon drops it at once, so the shooter is kept for every round.
        CharacterInformation shooter = owner;
        RecoilForce();

        for (int i = 0; i < count; i++)
        {
            // Each round kicks the weapon itself back by 30, and rounds come 0.05 seconds apart.
            // Destroying the weapon one second after the emptying shot also ends this coroutine,
            // so a burst longer than 20 rounds is cut off.
            body.AddForce(-muzzleTransform.forward * 30f, ForceMode.Impulse);
            Bullet bullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
            bullet.SetBullet(damage, shooter);

            yield return new WaitForSeconds(0.05f);
        }
    }

    private void GrenadeShoot()
    {
        Grenade grenade = Instantiate(grenadePrefab, muzzleTransform.position, muzzleTransform.rotation);
        grenade.SetBullet(damage, owner);

        RecoilForce();

        grenade.body.useGravity = true;
        // The grenade falls under gravity and leaves with a forward impulse of 15.
        grenade.body.AddForce(grenade.transform.forward * 15, ForceMode.Impulse);
    }

    private void BounceShoot()
    {
        Bullet bullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
        bullet.SetBullet(damage, owner);

        RecoilForce();
    }

    /// <summary>
    /// Use the weapon recoil force to push the player
    /// </summary>
    private void RecoilForce()
    {
        // The weapon gets a fixed impulse of 20 and the owner's holderRig gets recoilForce, both
        // opposite the muzzle's forward direction.
        body.AddForce(-muzzleTransform.forward * 20, ForceMode.Impulse);
        owner.holderRig.AddForce(-muzzleTransform.forward * recoilForce, ForceMode.Impulse);
    }

    /// <summary>
    /// Drop and destroy the weapon after shooting
    /// </summary>
    private void DropAndDestroy()
    {
        // owner must be set and must carry a CharacterFighting component.
        owner.GetComponent<CharacterFighting>().DropWeapon();

        // The one-second delay keeps the dropped weapon, and any running burst, alive until then.
        Destroy(gameObject, 1);
    }

    private void OnDrawGizmos()
    {
        // Editor marker: a small red sphere at the weapon's position.
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 0.1f);
    }
}
