/*
 * Drives a computer-controlled fighter each frame. After a start delay it picks an enemy, and
 * while unarmed also the nearest loose weapon. It then runs along z toward the weapon or holds a
 * distance band from the enemy, aims at the enemy and attacks. Damage taken is added per attacker
 * through the health event into damageInfos, and the periodic check in Update reads and clears it.
 * RegisterEnemies builds listEnemy and damageInfos, so it must run before Update reaches
 * targeting. Every jump goes through AIJump, which writes jump timers on the shared
 * CharacterInformation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AIController : MonoBehaviour
{
    [SerializeField]
    private CharacterInformation info;
    [SerializeField]
    private AimHelper aimHelper;
    [SerializeField]
    private CharacterFighting fighting;
    [SerializeField]
    private CharacterHealth health;
    [SerializeField]
    private CharacterRotation rotation;
    [SerializeField]
    private CharacterMovement movement;
    [SerializeField]
    private CharacterStep step;

    [Header("AI Proccessing")]
    private CharacterInformation[] listEnemy;
    private AIController[] otherAIs;
    /// <summary>
    /// Set once per RegisterEnemies to a random 0.2–0.5, so each AI holds its own band around
    /// playingRange; e.g. punchRange 2 and rangeDelta 0.3 give a band from 1.4 to 2.6.
    /// </summary>
    private float rangeDelta;
    [SerializeField]
    private float punchRange;
    [SerializeField]
    private float gunRange;

    private float playingRange { get { return (fighting.hasWeapon) ? gunRange : punchRange; } }
    /// <summary>
    /// Written only by KeepRangeWithStickman: true when no movement was needed, false while
    /// running; it gates armed attacks.
    /// </summary>
    bool canAttack = false;

    // Damage

    [SerializeField]
    private float sinceCheckDamage;
    [SerializeField]
    private DamageInfomation[] damageInfos;

    private CharacterInformation targetEnemy = null;
    private Weapon targetWeapon = null;

    private Transform specialTarget = null; //special place will be target, not weapon or enemy

    /// <summary>
    /// Update does nothing until this counts down; ResetDelay restores it.
    /// </summary>
    private float startDelay = 2.0f;
    /// <summary>
    /// The first check fires 3 s after the start delay ends, then every 2 s.
    /// </summary>
    private float delayCheck = 3.0f;//reduce heavy code

    private void Awake()
    {
        // Paired with the unsubscribe in OnDestroy so the health event stops calling this
        // component once it is destroyed.
        health.OnStickmanTakeDamage += OnStickmanTakeDamage;
    }

    private void Update()
    {
        if (info.freeze)
            return;
        if (startDelay > 0)
        {
            startDelay -= Time.deltaTime;
            return;
        }
        if (!info.isAlive)
            return;
        // Re-scans the scene every frame while unarmed, so the chosen weapon follows whichever
        // loose weapon is nearest now.
        if (!fighting.hasWeapon)
        {
            targetWeapon = GetTargetWeapon();
        }
        // A target is kept until it dies; its replacement is picked at random. The check every 2 s
        // below switches to the enemy that hurt this one most since the last check.
        if (targetEnemy == null || !targetEnemy.isAlive)
        {
            targetEnemy = GetRandomTargetEnemy();
        }
        delayCheck -= Time.deltaTime;
        if (delayCheck <= 0)
        { //update every 2 seconds
            delayCheck = 2;
            // Demo characters skip the switch to the most damaging attacker and keep their random
            // target.
            if (!info.isDemo)
            {
                CharacterInformation mostDamageEnemy = GetMostDamageEnemy();
                if (mostDamageEnemy != null && mostDamageEnemy.isAlive)
                    targetEnemy = mostDamageEnemy;
            }
        }
        //StopRunning if no more enemies
        if (targetEnemy == null || !targetEnemy.isAlive)
        {
            step.StopRunAnimation();
            return;
        }
        // Roughly 3 frames in 1000 trigger a random jump; touching a wall, shown by a nonzero
        // wallNormal, jumps every frame.
        if (UnityEngine.Random.Range(0, 1000) < 3 || info.wallNormal != Vector3.zero)
            AIJump();
        //small time to jump
        if (info.isDemo && UnityEngine.Random.Range(0, 1000) < 6)
            AIJump();
        // Movement runs only without a special target, but aiming and attacking below still run.
        if (specialTarget == null)
        {
            if (!fighting.hasWeapon && targetWeapon != null)
            {
                ToTargetWeapon();
                // A weapon above this rig and within punchRange on x is likely out of reach on
                // foot, so the AI jumps for it.
                if (targetWeapon.transform.position.y > info.mainRig.position.y)
                {
                    if (Mathf.Abs(targetWeapon.transform.position.x - info.mainRig.position.x) < punchRange)
                        AIJump();
                }
            }
            else
                if (targetEnemy != null)//if had a targetEnemy
                    KeepRangeWithStickman();
        }
        if (targetEnemy != null)
        {
            AimTargetStickman(targetEnemy.mainRig.position);
            // Armed, it fires only when standing inside its band; unarmed, it punches whenever the
            // 3D distance is below punchRange.
            if (fighting.hasWeapon && canAttack)
                AttackTargetStickman();//if had a gun, just attack when out of range
            else
            if (Vector3.Distance(info.mainRig.position, targetEnemy.mainRig.position) < punchRange)//if had no gun, just attack when keep punch range
                AttackTargetStickman();
        }
    }

    private void OnDestroy()
    {
        if (health != null)
            health.OnStickmanTakeDamage -= OnStickmanTakeDamage;
    }

    //On Enemy Deal Damage to this AI
    void OnStickmanTakeDamage(CharacterInformation attacker, float damage)
    {
        // Damage from an attacker with no entry in damageInfos is dropped; only the first matching
        // entry is credited.
        if (attacker == null) return;

        foreach (DamageInfomation info in damageInfos)
        {
            if (info.attacker == attacker)
            {
                info.totalDamage += damage;
                break;
            }
        }
    }

    public void ResetDelay()
    {
        startDelay = 2.0f;
    }
    //register all enemies need for processing
    public void RegisterEnemies(CharacterInformation[] inputList)
    {
        listEnemy = inputList;
        // One entry per enemy, in list order; any totals from an earlier registration are
        // discarded.
        damageInfos = new DamageInfomation[listEnemy.Length];
        for (int i = 0; i < listEnemy.Length; i++)
        {
            damageInfos[i] = new DamageInfomation(listEnemy[i]);
        }
        rangeDelta = UnityEngine.Random.Range(0.2f, 0.5f);
    }

    /// <summary>
    /// Returns the attacker with the strictly highest total above 0, so ties keep the earlier entry
    /// and no damage gives null; e.g. totals 5, 12, 12 pick the second. Each visited entry is
    /// reset, so the next check counts only newer damage.
    /// </summary>
    private CharacterInformation GetMostDamageEnemy()
    {
        float mostDamageScore = 0;
        CharacterInformation mostDamageEnemy = null;
        foreach (DamageInfomation damage in damageInfos)
        {
            if (damage.attacker == info) continue;
            if (damage.totalDamage > mostDamageScore)
            {
                mostDamageScore = damage.totalDamage;
                mostDamageEnemy = damage.attacker;
            }
            damage.Reset();
        }
        sinceCheckDamage = 0.0f;
        return mostDamageEnemy;
    }

    /// <summary>
    /// Picks uniformly among living entries other than itself; null when none remain, which makes
    /// Update stop the run animation.
    /// </summary>
    private CharacterInformation GetRandomTargetEnemy()
    {
        List<CharacterInformation> livingEnemies = new List<CharacterInformation>();
        foreach (var target in listEnemy)
        {
            if (target != info && target.isAlive)
            {
                livingEnemies.Add(target);
            }
        }
        if (livingEnemies.Count == 0)
        {
            return null;
        }
        return livingEnemies[UnityEngine.Random.Range(0, livingEnemies.Count)];
    }
    //get target weapon on lying on ground
    private Weapon GetTargetWeapon()
    {
        // Starting at 1000 means weapons farther than that are never chosen; only unowned weapons
        // above y = -6.5 qualify.
        float nearestDistance = 1000.0f;
        Weapon rv = null;
        Weapon[] foundWeapons = FindObjectsOfType<Weapon>();
        foreach (var weapon in foundWeapons)
        {
            if (weapon.owner != null)
                continue;
            if (weapon.transform.position.y > -6.5f)
            {
                float newDistance = Vector3.Distance(info.mainRig.position, weapon.transform.position);
                if (newDistance < nearestDistance)
                {
                    rv = weapon;
                    nearestDistance = newDistance;
                }
            }
        }
        return rv;
    }

    private void KeepRangeWithStickman()
    {
        if (targetEnemy != null)
        {
            // Only the z gap counts, so height differences do not change the band.
            float distance = Mathf.Abs(targetEnemy.mainRig.position.z - info.mainRig.position.z);
            float moveSign = 0;
            float shootRangeDelta = 1;
            if (!fighting.hasWeapon)
            {
                // Within 0.5 s of a punch the unarmed band doubles so the AI backs off; e.g.
                // punchRange 2, rangeDelta 0.25 gives a lower bound of 2 × 0.75 × 2 = 3, so at gap
                // 2.5 it retreats.
                if (fighting.sincePunch < 0.5f)
                    shootRangeDelta = 2;
                else
                    shootRangeDelta = 1;
            }
            if (distance < (playingRange) * (1 - rangeDelta) * shootRangeDelta)
            {
                moveSign = -1;
            }
            else if (distance > (playingRange) * (1 + rangeDelta) * shootRangeDelta)
            {
                moveSign = 1;
            }
            // Mathf.Sign returns 1 for a zero gap, so side is zero only when moveSign is zero; -1
            // flips the direction away from the enemy.
            float side = Mathf.Sign(targetEnemy.mainRig.position.z - info.mainRig.position.z);
            side *= moveSign;

            if (side != 0)
            {
                step.PlayRunAnimation();
                movement.Move(side);
                CheckWallToJump(side);
                canAttack = false;
            }
            else
            {
                step.StopRunAnimation();
                canAttack = true;
            }
        }
    }
    private void ToTargetWeapon()
    {
        // A zero z gap still gives side 1, so the AI keeps running rather than stopping on the
        // weapon.
        float side = Mathf.Sign(targetWeapon.transform.position.z - info.mainRig.transform.position.z);
        step.PlayRunAnimation();
        movement.Move(side);
        CheckWallToJump(side);
    }

    //Aim target to killing
    private void AimTargetStickman(Vector3 target)
    {
        aimHelper.TargetAim(targetEnemy.mainRig.transform.position);
    }

    private void AttackTargetStickman()
    {
        if (UnityEngine.Random.Range(0, 1000) < 3)//small time to jump
            AIJump();
        fighting.Attack();
    }
    //check wall when running
    private void CheckWallToJump(float side)
    {
        // A wall touched within the last 0.4 s makes the runner try to climb it.
        if (info.sinceWall < 0.4f)
        {
            AIJump();
        }
    }
    //easy to jump
    public void AIJump()
    {
        // Calls within 0.2 s of the last jump are ignored.
        if (info.sinceJumped < 0.2f)
            return;
        // A wall contact older than the last ground contact is cleared so it cannot grant a wall
        // jump.
        if (info.sinceWall > info.sinceGrounded)
            info.wallNormal = Vector3.zero;
        // Ground, a 0.2 s grace after leaving ground, or a wall allows a full jump that refills
        // jumpTick to 1 for one air jump. Setting sinceGrounded and sinceWall to 1 stops this
        // branch and CheckWallToJump from firing again at once.
        if (info.isGrounded || info.sinceGrounded < 0.2f || info.wallNormal != Vector3.zero)
        {
            info.sinceGrounded = 1f;
            info.sinceWall = 1f;
            info.sinceJumped = 0f;
            if (info.wallNormal != Vector3.zero)
                info.wallNormal = Vector3.zero;
            info.jumpTick = 1;
            movement.Jump(false, false);
        }
        else if (info.jumpTick > 0)
        {
            info.sinceGrounded = 1f;
            info.sinceWall = 1f;
            info.sinceJumped = 0f;
            info.jumpTick--;
            movement.Jump(false, false);
        }
    }
}
