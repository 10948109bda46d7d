/*
 * Exercises the fight through the game's live objects. Each test starts a mode with StartEndless
 * or StartAdventure (the demo-fighter test stays in the menu), acts on the controller, health,
 * parts and weapons directly, and advances time with EngineLoop.Step or EngineLoop.Run before
 * checking health, counts, forces and positions. Contacts are staged by sending OnCollisionEnter
 * through Touch, or with Collide. Rigidbodies' totalForce and totalTorque are read as running sums
 * of every push, so a jump or a stride shows up as a rise in the total. Most tests end with
 * NoExceptions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The fight itself: the player's controls, damage and weapons, the computer fighters, and the small
/// components that run on a stickman or a widget. Physics is played by hand (see GameTest.Collide).
/// </summary>
public class CombatTests : GameTest
{
    /// <summary>
    /// Read afresh on each use, so after a revive it follows whatever game.playerController.info is
    /// then.
    /// </summary>
    CharacterInformation Player => game.playerController.info;

    static CharacterHealth Health(CharacterInformation c) => c.GetComponent<CharacterHealth>();

    static CharacterFighting Fighting(CharacterInformation c) => c.GetComponent<CharacterFighting>();

    /// <summary>
    /// First throws when no child part has that name, so a renamed bone fails the test at lookup.
    /// </summary>
    static CharacterPart Part(CharacterInformation c, string name) => c.GetComponentsInChildren<CharacterPart>().First(p => p.name == name);

    /// <summary>
    /// Tests compare counts before and after an action, so objects already in the scene don't
    /// matter.
    /// </summary>
    static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;

    /// <summary>
    /// A distance under 0.01 counts as equal; the message prints both vectors at two decimals.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
    }

    /// <summary>The physics engine's part for a contact facing along normal (a wall is sideways).</summary>
    static void Touch(Component hit, Vector3 normal)
    {
        // The other side of the contact is a fresh object named Wall, and the single contact point
        // is the hit object's own position.
        Collision collision = new Collision { gameObject = new GameObject("Wall"), contacts = new[] { new ContactPoint { point = hit.transform.position, normal = normal } } };
        // SendMessage calls OnCollisionEnter on each component of that object, so whatever on the
        // part listens for contacts receives it.
        hit.gameObject.SendMessage("OnCollisionEnter", collision);
    }

    /// <summary>
    /// Finds a border by its object name among the box colliders; First throws if none has that
    /// name.
    /// </summary>
    static GameObject Border(string name) => Object.FindObjectsOfType<BoxCollider>().First(b => b.name == name).gameObject;

    /// <summary>
    /// The ammo is set after spawning, and the wait of shootCooldown plus 0.05 s keeps the first
    /// Shoot in a test from being refused by the cooldown.
    /// </summary>
    Weapon Arm(int id, int ammo)
    {
        Weapon weapon = game.SpawnWeapon(id, Player, Vector3.zero, true);
        weapon.baseAmmo = ammo;
        EngineLoop.Run(weapon.shootCooldown + 0.05f);
        return weapon;
    }

    Bullet Shot(Vector3 position)
    {
        // The first weapon's bullet prefab with no rotation, so the bullet's forward is world +z.
        Bullet bullet = Object.Instantiate(game.weaponPool[0].bulletPrefab, position, Quaternion.identity);
        // 20 damage credited to the player; the bullet test reads this as an enemy going from 150
        // to 130.
        bullet.SetBullet(20, Player);
        return bullet;
    }


    [Fact]
    public void JoystickRunsAndAimsAndHeldAttackPunchesThenShoots()
    {
        StartEndless();
        GameJoystick stick = game.playerController.joystick;
        // The stub RectTransformUtility measures a drag as the plain offset from this position, so
        // +100 on x is a push straight right.
        Vector2 centre = stick.joyBackground.rectTransform.position;
        stick.OnPointerDown(new PointerEventData { position = centre });
        stick.OnDrag(new PointerEventData { position = centre + new Vector2(100, 0) });
        EngineLoop.Run(0.2f);
        // Right on screen is +z in the world, as in the stub camera's side view, so running right
        // means a positive z velocity.
        Assert.True(Player.mainRig.velocity.z > 0);
        Assert.True(Player.GetComponent<CharacterRotation>().lookingRight);
        Near(new Vector3(0, 0, -2), Player.aimHelper.aimTarget.localPosition);
        stick.OnPointerUp(new PointerEventData { position = centre });
        float speed = Player.mainRig.velocity.z;
        EngineLoop.Run(0.2f);
        // Releasing the stick is expected to leave the z velocity exactly as it was 0.2 s later.
        Assert.Equal(speed, Player.mainRig.velocity.z);

        // The press is never released: without a weapon it swings a punch, and once the pistol is
        // given the same held press is expected to fire within 0.5 s.
        Tap(() => game.playerController.PressAttack(true));
        Assert.True(Fighting(Player).isSwinging);
        game.SpawnWeapon(0, Player, Vector3.zero, true);
        int bullets = Count<Bullet>();
        EngineLoop.Run(0.5f);
        Assert.True(Count<Bullet>() > bullets);
        NoExceptions();
    }

    [Fact]
    public void JumpNeedsGroundGraceWallOrTheOneAirJump()
    {
        StartEndless();
        Controller controller = game.playerController;
        PartCheckCollision foot = Player.GetComponentInChildren<PartCheckCollision>();
        // totalForce keeps every push, so an upward total of 3 × jumpForce rounds to 3 jumps.
        int Jumps() => Mathf.RoundToInt(Player.mainRig.totalForce.y / Player.GetComponent<CharacterMovement>().jumpForce);

        // Before any ground contact a tap adds no jump.
        Tap(controller.ClickJump);
        Assert.Equal(0, Jumps());
        Touch(foot, Vector3.up);
        EngineLoop.Step();
        Tap(controller.ClickJump);
        Tap(controller.ClickJump);
        // Two taps while grounded count as one jump.
        Assert.Equal(1, Jumps());
        // Leaving the ground is an OnCollisionExit sent with a null collision.
        foot.SendMessage("OnCollisionExit", null);
        EngineLoop.Run(0.3f);
        Tap(controller.ClickJump);
        EngineLoop.Run(0.3f);
        Tap(controller.ClickJump);
        // Of the two taps in the air, 0.3 s and 0.6 s after leaving, only one adds a jump (1 to
        // 2): the single air jump.
        Assert.Equal(2, Jumps());

        Touch(foot, Vector3.up);
        EngineLoop.Step();
        foot.SendMessage("OnCollisionExit", null);
        EngineLoop.Run(0.1f);
        Tap(controller.ClickJump);
        // After a fresh landing and take-off, a tap 0.1 s later still jumps (2 to 3), the ground
        // grace.
        Assert.Equal(3, Jumps());
        EngineLoop.Run(0.3f);
        Tap(controller.ClickJump);
        EngineLoop.Run(0.3f);
        Touch(foot, Vector3.forward);
        Tap(controller.ClickJump);
        // The air jump makes 4 and, after a sideways contact (normal forward), the wall jump makes
        // 5.
        Assert.Equal(5, Jumps());
        NoExceptions();
    }

    [Fact]
    public void PowerUpsSpendTheirCountsToHealShieldAndFreezeTheLivingEnemies()
    {
        StartEndless();
        Controller controller = game.playerController;
        CharacterHealth health = Health(Player);
        // 100 damage costs the player 75 (240 − 100 × 0.75 = 165, as the last check shows); a heal
        // with power-ups left restores 240 and spends one of three.
        health.TakeDamage(100, game.players[1], false);
        Tap(controller.ClickHeal);
        Assert.Equal(240, health.currentHealth);
        Assert.Equal(2, PersistenData.HealPowerUps);
        Assert.Equal("2", game.ingameUI.lbPowerUpCount[0].text);

        Tap(controller.ClickImmortal);
        EngineLoop.Run(0.2f);
        // Damage taken 0.2 s into immortality changes nothing, and one immortal power-up is spent
        // (2 left); five seconds later damage is allowed again.
        health.TakeDamage(100, game.players[1], false);
        Assert.Equal(240, health.currentHealth);
        Assert.Equal(2, PersistenData.ImmoPowerUps);
        EngineLoop.Run(5);
        Assert.True(health.CanTakeDamage);

        // Player 3 dies first, so the freeze is seen to skip dead enemies; the player is never
        // frozen.
        Health(game.players[3]).TakeDamage(1000, Player, false);
        Tap(controller.ClickFreeze);
        // Frozen enemies are made kinematic; 4.1 s later both are free again.
        Assert.True(game.players[1].freeze && game.players[2].freeze && game.players[1].mainRig.isKinematic);
        Assert.False(game.players[3].freeze || Player.freeze);
        EngineLoop.Run(4.1f);
        Assert.False(game.players[1].freeze || game.players[2].freeze);

        // With no heals left the press does nothing and 165 stays.
        PersistenData.HealPowerUps = 0;
        health.TakeDamage(100, game.players[1], false);
        Tap(controller.ClickHeal);
        Assert.Equal(165, health.currentHealth);
        Assert.Equal(0, PersistenData.HealPowerUps);
        NoExceptions();
    }

    [Fact]
    public void HiddenControllerIgnoresInputAndReviveBringsThePlayerBack()
    {
        StartEndless();
        Controller controller = game.playerController;
        // Hiding turns off the buttons and the joystick object; the player is put on the ground
        // first, so a refused jump can't be blamed on being in the air.
        controller.HideController(true);
        Assert.False(controller.buttonsGroup.activeSelf || game.joystickObject.activeSelf);
        Touch(Player.GetComponentInChildren<PartCheckCollision>(), Vector3.up);
        EngineLoop.Step();
        Tap(() => controller.PressAttack(true));
        Tap(controller.ClickJump);
        Tap(controller.ClickHeal);
        Assert.False(Fighting(Player).isSwinging);
        // No swing, no upward force at all, and all three heals kept.
        Assert.Equal(0, Player.mainRig.totalForce.y);
        Assert.Equal(3, PersistenData.HealPowerUps);

        Tap(controller.ShowController);
        Assert.True(controller.buttonsGroup.activeSelf);
        Tap(() => controller.PressAttack(true));
        Assert.True(Fighting(Player).isSwinging);

        Health(Player).TakeDamage(1000, game.players[1], false);
        Assert.False(Player.isAlive);
        // Reviving a dead player restores 240 and moves it to game.revivePos.
        Tap(controller.Revive);
        Assert.True(Player.isAlive);
        Assert.Equal(240, Health(Player).currentHealth);
        Near(game.revivePos, Player.transform.position);
        NoExceptions();
    }


    [Fact]
    public void PunchToTheHeadTakesHeadshotDamageShowsItAndCountsForMissions()
    {
        StartEndless();
        game.dailyMission.missions = new[] { new Mission(0, MissionType.DealDamage), new Mission(1, MissionType.Headshot) };
        CharacterInformation enemy = game.players[1];
        Tap(Fighting(Player).Attack);
        // The fist used is the punch this swing set, found by isSetPunch.
        CharacterPunch fist = Fighting(Player).punches.First(p => p.isSetPunch);
        Collide(fist, Part(enemy, "Head").gameObject, new Vector3(0, 0, 10));
        // The punch's 15 becomes 27 on the head (15 × 1.8, the headshot factor also seen in the
        // health test); the damage mission counts only 15, the headshot mission one.
        Assert.Equal(150 - 27, Health(enemy).currentHealth);
        Assert.Equal(1, Player.headShots);
        // The popup shows the final 27 in yellow at size 50 and is expected to be gone 1.3 s
        // later.
        Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.text == "27" && l.fontSize == 50 && l.color == Color.yellow);
        Assert.Equal(15, game.dailyMission.missions[0].CurrentProgress);
        Assert.Equal(1, game.dailyMission.missions[1].CurrentProgress);
        EngineLoop.Run(1.3f);
        Assert.DoesNotContain(Object.FindObjectsOfType<UILabel>(), l => l.text == "27");
        NoExceptions();
    }

    [Fact]
    public void HealthKeepsSpawnGraceHitFilterHeadshotReductionAndImmunity()
    {
        StartEndless();
        CharacterInformation enemy = game.players[1];
        CharacterHealth health = Health(Player);
        health.TakeDamage(20, enemy, true);
        // A headshot of 20 on the player: 20 × 1.8 = 36, times 0.75 = 27, so 213 left; the
        // headshot is credited to the attacker.
        Assert.Equal(240 - 20 * 1.8f * 0.75f, health.currentHealth, 3);
        Assert.Equal(1, enemy.headShots);
        // Neither this 499 nor the later 20 taken with CanTakeDamage off may change the 213.
        health.TakeDamage(499, enemy, false);
        EngineLoop.Run(0.2f);
        health.CanTakeDamage = false;
        health.TakeDamage(20, enemy, false);
        Assert.Equal(213, health.currentHealth, 3);

        CharacterHealth enemyHealth = Health(enemy);
        // Respawn(-1) starts the enemy anew: a hit at once is ignored (150 kept), hits 0.5 s later
        // land, and the 500 kills, crediting the player with one kill.
        enemyHealth.Respawn(-1);
        enemyHealth.TakeDamage(10, Player, false);
        Assert.Equal(150, enemyHealth.currentHealth);
        EngineLoop.Run(0.5f);
        enemyHealth.TakeDamage(10, Player, false);
        enemyHealth.TakeDamage(500, Player, false);
        Assert.False(enemy.isAlive);
        Assert.Equal(1, Player.kills);
        NoExceptions();
    }

    [Fact]
    public void DemoFighterOnAKillBorderAddsNothingToThePlayersMissions()
    {
        // In the menu no player is set, and a kill border's attacker is unknown (null) too.
        game.dailyMission.missions = new[] { new Mission(0, MissionType.DealDamage), new Mission(1, MissionType.Headshot) };
        // The demo fighter of the menu scene; no mode is started in this test.
        CharacterInformation demo = Object.FindObjectsOfType<CharacterInformation>().First(c => c.isDemo);
        // Its head touching the Left border with no attacker known must leave both missions at
        // zero.
        Collide(Part(demo, "Head"), Border("Left"));
        Assert.Equal(0, game.dailyMission.missions[0].CurrentProgress);
        Assert.Equal(0, game.dailyMission.missions[1].CurrentProgress);
    }

    [Fact]
    public void KillBorderCreditsTheLastAttackerWithinFiveSecondsAndDropsTheWeapon()
    {
        StartEndless();
        CharacterInformation first = game.players[1], second = game.players[2];
        Weapon weapon = game.SpawnWeapon(0, first, Vector3.zero, true);
        // The hip hit names the player as last attacker; a border 0.2 s later kills, credits the
        // kill, and the dead fighter lets its weapon go.
        Part(first, "Hip").TakeDamage(10, Player, Vector3.zero);
        EngineLoop.Run(0.2f);
        Collide(Part(first, "Hip"), Border("Left"));
        Assert.False(first.isAlive);
        Assert.Equal(1, Player.kills);
        Assert.Null(weapon.owner);
        Assert.False(Fighting(first).hasWeapon);

        Part(second, "Hip").TakeDamage(10, Player, Vector3.zero);
        // 5.1 s pass between the hit and the Bottom border, past the five-second window, so the
        // kill count stays 1.
        EngineLoop.Run(5.1f);
        Collide(Part(second, "LeftLeg"), Border("Bottom"));
        Assert.False(second.isAlive);
        Assert.Equal(1, Player.kills);
        NoExceptions();
    }

    [Fact]
    public void PunchLandsOnlyWhenSetFastAndEarlyAndStopsOnSolidThings()
    {
        StartEndless();
        CharacterFighting fighting = Fighting(Player);
        CharacterHealth health = Health(game.players[1]);
        GameObject hip = Part(game.players[1], "Hip").gameObject;
        // A speed of 10 along z is fast enough; 3 is too slow.
        Vector3 fast = new Vector3(0, 0, 10);
        Tap(fighting.Attack);
        Collide(fighting.punches[1], hip, fast);
        Collide(fighting.punches[0], hip, new Vector3(0, 0, 3));
        EngineLoop.Run(0.25f);
        Collide(fighting.punches[0], hip, fast);
        // In the first swing none of the three hits may land, by the rules in the test's name: one
        // from punches[1], one at speed 3, and a fast one from punches[0] 0.25 s late.
        Assert.Equal(150, health.currentHealth);

        EngineLoop.Run(0.3f);
        fighting.Attack();
        Collide(fighting.punches[1], hip, fast);
        // A new swing 0.3 s later, and a fast punches[1] hit now takes 15 (150 to 135).
        Assert.Equal(135, health.currentHealth);
        // A solid object that isn't a fighter sets stopHit; on the next step the swing ends and
        // the punch is unset.
        Collide(fighting.punches[1], new GameObject("Wall"), fast);
        Assert.True(fighting.stopHit);
        EngineLoop.Step();
        Assert.False(fighting.isSwinging || fighting.punches[1].isSetPunch);
        NoExceptions();
    }

    [Fact]
    public void LooseWeaponsArePickedUpOnlyByEmptyLivingHandsAndAForcedPickDropsTheOld()
    {
        StartEndless();
        CharacterInformation enemy = game.players[1];
        // Both weapons spawn loose, with no owner.
        Weapon pistol = game.SpawnWeapon(0, null, Vector3.zero, false);
        Weapon shotgun = game.SpawnWeapon(1, null, Vector3.zero, false);
        Collide(Part(Player, "RightHand"), pistol.gameObject);
        Assert.Same(Player, pistol.owner);
        // The player already holds the pistol, so the left hand's touch leaves the shotgun loose.
        Collide(Part(Player, "LeftHand"), shotgun.gameObject);
        Assert.Null(shotgun.owner);
        // An owned weapon stays with its owner when an enemy touches it, and even when the enemy
        // forces a pick.
        Collide(Part(enemy, "RightHand"), pistol.gameObject);
        Fighting(enemy).PickupWeapon(pistol, true);
        Assert.Same(Player, pistol.owner);

        // A forced pick by the holder swaps weapons: the shotgun is taken and the pistol dropped
        // with no parent.
        Fighting(Player).PickupWeapon(shotgun, true);
        Assert.Same(Player, shotgun.owner);
        Assert.Null(pistol.owner);
        Assert.Null(pistol.transform.parent);
        // A dead enemy's hand picks up nothing.
        Health(enemy).TakeDamage(1000, Player, false);
        Collide(Part(enemy, "RightHand"), pistol.gameObject);
        Assert.Null(pistol.owner);
        NoExceptions();
    }

    [Fact]
    public void BulletHurtsAndPushesPartsBlowsCratesAndIsSpentOnAnything()
    {
        StartEndless();
        CharacterInformation enemy = game.players[1];
        CharacterPart elbow = Part(enemy, "LeftElbow");
        Bullet bullet = Shot(elbow.transform.position);
        EngineLoop.Step();
        // Starting at the elbow, after one step the bullet flies along +z at its speed.
        Near(Vector3.forward * bullet.speed, bullet.body.velocity);
        Collide(bullet, elbow.gameObject);
        Assert.Equal(130, Health(enemy).currentHealth);
        // The hit takes 20 (150 to 130) and pushes the elbow by pushForce along the flight; the
        // bullet is gone after the next step.
        Near(Vector3.forward * bullet.pushForce, elbow.GetComponent<Rigidbody>().totalForce);
        EngineLoop.Step();
        Assert.True(bullet == null);

        EngineLoop.Run(0.2f);
        CharacterPart head = Part(enemy, "Head");
        // The crate sits one unit in front (+z) of the hip: its blast takes 60 (130 to 70), pushes
        // the head back, away from the crate, and leaves the player at 240.
        GameObject crate = Object.Instantiate(game.explodingBox, Part(enemy, "Hip").transform.position + Vector3.forward, Quaternion.identity);
        bullet = Shot(Vector3.zero);
        Collide(bullet, crate);
        EngineLoop.Step();
        Assert.True(crate == null && bullet == null);
        Assert.Equal(70, Health(enemy).currentHealth);
        Assert.True(Vector3.Dot(head.GetComponent<Rigidbody>().totalForce, Vector3.back) > 0);
        Assert.Equal(240, Health(Player).currentHealth);

        bullet = Shot(Vector3.zero);
        // Any other object, such as plain ground, also spends the bullet.
        Collide(bullet, new GameObject("Ground"));
        EngineLoop.Step();
        Assert.True(bullet == null);
        NoExceptions();
    }

    [Fact]
    public void GrenadeBouncesUntilItsCountThenExplodesAndVanishesOnKillBorders()
    {
        StartEndless();
        Grenade Throw(CharacterInformation at)
        {
            // Each grenade carries 60 damage for the player and starts one unit above its target's
            // main body.
            Grenade grenade = Object.Instantiate(game.weaponPool[3].grenadePrefab, at.mainRig.position + Vector3.up, Quaternion.identity);
            grenade.SetBullet(60, Player);
            return grenade;
        }
        Grenade bouncing = Throw(game.players[1]);
        Collide(bouncing, new GameObject("Ground"));
        EngineLoop.Step();
        Assert.True(bouncing != null);
        Assert.Equal(150, Health(game.players[1]).currentHealth);
        Collide(bouncing, new GameObject("Ground"));
        EngineLoop.Step();
        Assert.True(bouncing == null);
        // The first ground hit is a bounce with no damage; the second ends it with a blast of 60
        // (150 to 90).
        Assert.Equal(90, Health(game.players[1]).currentHealth);

        Grenade direct = Throw(game.players[2]);
        Collide(direct, Part(game.players[2], "Hip").gameObject);
        // Hitting a fighter explodes at once: 90 without any step.
        Assert.Equal(90, Health(game.players[2]).currentHealth);
        Grenade lost = Throw(game.players[3]);
        // Touching the Top border removes the grenade with no damage (150 kept).
        Collide(lost, Border("Top"));
        EngineLoop.Step();
        Assert.True(lost == null);
        Assert.Equal(150, Health(game.players[3]).currentHealth);
        NoExceptions();
    }

    [Fact]
    public void WeaponsFireByTypeWithCooldownAmmoAndRecoilAndGoWhenEmpty()
    {
        StartEndless();
        Weapon pistol = Arm(0, 2);
        int bullets = Count<Bullet>();
        Assert.True(pistol.Shoot(Vector3.zero));
        // The first pistol shot pushes the holding rig by −muzzle forward × recoilForce; a second
        // shot at once is refused and fires nothing.
        Near(-pistol.muzzleTransform.forward * pistol.recoilForce, Player.holderRig.totalForce);
        EngineLoop.Step();
        Assert.False(pistol.Shoot(Vector3.zero));
        Assert.Equal(bullets + 1, Count<Bullet>());
        EngineLoop.Run(0.5f);
        // The last round empties the pistol: it is dropped at once and destroyed about a second
        // later.
        Assert.True(pistol.Shoot(Vector3.zero));
        Assert.Null(pistol.owner);
        Assert.False(Fighting(Player).hasWeapon);
        EngineLoop.Run(1.05f);
        Assert.True(pistol == null);

        Weapon shotgun = Arm(1, 5);
        bullets = Count<Bullet>();
        // One shotgun shot fires five bullets together.
        Tap(() => shotgun.Shoot(Vector3.zero));
        Assert.Equal(bullets + 5, Count<Bullet>());

        Weapon rifle = Arm(2, 6);
        bullets = Count<Bullet>();
        // One rifle pull fires a burst of three over time and keeps the weapon; the second pull
        // spends the last three rounds and drops it.
        rifle.Shoot(Vector3.zero);
        EngineLoop.Run(0.7f);
        Assert.Equal(bullets + 3, Count<Bullet>());
        Assert.Same(Player, rifle.owner);
        rifle.Shoot(Vector3.zero);
        EngineLoop.Run(0.2f);
        Assert.Equal(bullets + 6, Count<Bullet>());
        Assert.Null(rifle.owner);

        Weapon launcher = Arm(3, 1);
        launcher.Shoot(Vector3.zero);
        // The count of 1 holds only if no grenade was in the scene before the launcher fired.
        Assert.Equal(1, Count<Grenade>());
        NoExceptions();
    }

    [Fact]
    public void EveryRoundOfTheLastBurstStillCountsForTheShooter()
    {
        // Three rounds in the rifle: the one pull empties and drops it while two rounds are to come.
        StartEndless();
        Bullet[] before = Object.FindObjectsOfType<Bullet>();
        Arm(2, 3);
        Tap(Fighting(Player).Attack);
        EngineLoop.Run(0.2f);
        Bullet[] rounds = Object.FindObjectsOfType<Bullet>().Except(before).ToArray();
        Assert.Equal(3, rounds.Length);
        // Each round hits a different enemy's head, so 3 headshots means no round lost its shooter
        // when the rifle was dropped.
        for (int i = 0; i < 3; i++)
            Collide(rounds[i], Part(game.players[i + 1], "Head").gameObject);
        Assert.Equal(3, Player.headShots);
    }

    [Fact]
    public void LaserTurretBeamHurtsThePartInIt()
    {
        PersistenData.SetLevelStar(0, 2, 0);
        StartAdventure(2);
        LaserTurret turret = Find<LaserTurret>();
        CharacterInformation enemy = game.players[1];
        CharacterPart elbow = Part(enemy, "LeftElbow");
        // The elbow is put 2 units below the beam's start; after 0.5 s the beam's end point (index
        // 1) is expected at the elbow.
        elbow.transform.position = turret.startRaycastPoint.position + Vector3.down * 2;
        EngineLoop.Run(0.5f);
        Near(elbow.transform.position, turret.laserbeam.GetPosition(1));
        float lost = 100 - Health(enemy).currentHealth;
        // Damage is counted from 100 and must come in whole steps of 3, e.g. 6 or 9 lost.
        Assert.True(lost > 0 && lost % 3 == 0, "lost " + lost);
        NoExceptions();
    }


    [Fact]
    public void ComputerFighterFetchesTheNearestWeaponThenKeepsRangeAndShoots()
    {
        StartEndless();
        CharacterInformation fighter = game.players[1];
        // The other two enemies die to a null attacker, leaving one computer fighter and the
        // player.
        Health(game.players[2]).TakeDamage(1000, null, false);
        Health(game.players[3]).TakeDamage(1000, null, false);
        // A loose pistol two units ahead (+z); within 0.5 s the fighter is expected to move toward
        // it.
        Weapon near = game.SpawnWeapon(0, null, fighter.mainRig.position + Vector3.forward * 2, false);
        EngineLoop.Run(0.5f);
        Assert.True(fighter.mainRig.velocity.z > 0);

        Collide(Part(fighter, "RightHand"), near.gameObject);
        Assert.Same(fighter, near.owner);
        // Shifting the root by the z gap puts the main rig 6 units in front of the player: player
        // at 0 and rig at 2 give a shift of +4.
        fighter.transform.position += Vector3.forward * (Player.mainRig.position.z + 6 - fighter.mainRig.position.z);
        int bullets = Count<Bullet>();
        EngineLoop.Run(0.5f);
        // With the weapon in hand at that range, it aims at the player's rig and fires.
        Near(Player.mainRig.position, fighter.aimHelper.aimTarget.position);
        Assert.True(Count<Bullet>() > bullets);
        NoExceptions();
    }

    [Fact]
    public void ComputerFighterBacksOffPunchesInReachAndJumpsAtWalls()
    {
        StartEndless();
        CharacterInformation fighter = game.players[1];
        Health(game.players[2]).TakeDamage(1000, null, false);
        Health(game.players[3]).TakeDamage(1000, null, false);
        // Every weapon is removed so the fighter can only punch.
        foreach (Weapon weapon in Object.FindObjectsOfType<Weapon>())
            Object.Destroy(weapon.gameObject);
        fighter.transform.position += Vector3.forward * (Player.mainRig.position.z + 0.5f - fighter.mainRig.position.z);
        fighter.mainRig.velocity = Vector3.zero;
        EngineLoop.Run(0.3f);
        // Placed 0.5 units ahead of the player and stopped, it is expected to move further along
        // +z, away from the player, and to have punched within the last 0.3 s.
        Assert.True(fighter.mainRig.velocity.z > 0);
        Assert.True(Fighting(fighter).sincePunch < 0.3f);

        // Upward force before the wall; a contact with normal back is expected to add a jump.
        float rise = fighter.mainRig.totalForce.y;
        EngineLoop.Run(0.3f);
        Touch(fighter.GetComponentInChildren<PartCheckCollision>(), Vector3.back);
        EngineLoop.Step();
        Assert.True(fighter.mainRig.totalForce.y > rise);
        NoExceptions();
    }

    [Fact]
    public void ComputerFighterTurnsOnWhoeverHurtItMostSinceTheLastCheck()
    {
        StartEndless();
        CharacterInformation fighter = game.players[1];
        CharacterPart hip = Part(fighter, "Hip");
        EngineLoop.Step();
        CharacterInformation Target() => game.players.First(c => c != fighter && (c.mainRig.position - fighter.aimHelper.aimTarget.position).magnitude < 0.01f);
        // Target() is whichever fighter's main rig sits at the aim target; others are the two it
        // isn't aiming at after one step.
        CharacterInformation[] others = game.players.Where(c => c != fighter && c != Target()).ToArray();
        // others[1] deals 10, then others[0] 30; after 2.1 s the fighter is expected to aim at
        // others[0], who did more.
        hip.TakeDamage(10, others[1], Vector3.zero);
        EngineLoop.Run(0.2f);
        hip.TakeDamage(30, others[0], Vector3.zero);
        EngineLoop.Run(2.1f);
        Assert.Same(others[0], Target());

        // Only 5 from others[1] since that switch still turns the fighter, so the tally starts
        // over at each check.
        hip.TakeDamage(5, others[1], Vector3.zero);
        EngineLoop.Run(2.1f);
        Assert.Same(others[1], Target());
        NoExceptions();
    }


    [Fact]
    public void AnimatedAlphaColorAndSizeAreCopiedToTheirWidgetEveryFrame()
    {
        // The last object has no widget to copy to; it only must not throw.
        GameObject faded = new GameObject("Faded", typeof(UIWidget), typeof(UIPanel), typeof(AnimatedAlpha));
        GameObject tinted = new GameObject("Tinted", typeof(UIWidget), typeof(AnimatedColor));
        GameObject sized = new GameObject("Sized", typeof(UIWidget), typeof(AnimatedWidget));
        faded.GetComponent<AnimatedAlpha>().alpha = 0.25f;
        tinted.GetComponent<AnimatedColor>().color = Color.red;
        sized.GetComponent<AnimatedWidget>().width = 10.5f;
        sized.GetComponent<AnimatedWidget>().height = 3.6f;
        EngineLoop.Step();
        Assert.Equal(0.25f, faded.GetComponent<UIWidget>().alpha);
        Assert.Equal(0.25f, faded.GetComponent<UIPanel>().alpha);
        Assert.Equal(Color.red, tinted.GetComponent<UIWidget>().color);
        // 10.5 becomes 10 and 3.6 becomes 4: whole-number sizes, with a half going to the even
        // number.
        Assert.Equal(10, sized.GetComponent<UIWidget>().width);
        Assert.Equal(4, sized.GetComponent<UIWidget>().height);
        new GameObject("Bare", typeof(AnimatedAlpha), typeof(AnimatedWidget));
        EngineLoop.Step();
        NoExceptions();
    }

    [Fact]
    public void UnActiveSelfHidesOnceAndTheAdPanelAsksOnEveryEnable()
    {
        GameObject toast = new GameObject("Toast", typeof(UnActiveSelf));
        // With ti 0.3 the object is still shown at 0.2 s and hidden by 0.4 s; shown again, it
        // stays for 0.5 s, so it hides only once.
        toast.GetComponent<UnActiveSelf>().ti = 0.3f;
        EngineLoop.Run(0.2f);
        Assert.True(toast.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.False(toast.activeSelf);
        toast.SetActive(true);
        EngineLoop.Run(0.5f);
        Assert.True(toast.activeSelf);

        System.IO.TextWriter stderr = System.Console.Error;
        System.IO.StringWriter log = new System.IO.StringWriter();
        // Standard error is swapped for a buffer to catch the panel's output; the finally puts it
        // back even if creating the panel throws.
        System.Console.SetError(log);
        try
        {
            GameObject panel = new GameObject("Panel", typeof(ShowAD2001));
            panel.SetActive(false);
            panel.SetActive(true);
        }
        finally
        {
            System.Console.SetError(stderr);
        }
        // Splitting gives one more piece than there are matches: two matches, for the enable at
        // creation and the one after SetActive(true).
        Assert.Equal(2, log.ToString().Split("7   1001").Length - 1);
        NoExceptions();
    }

    [Fact]
    public void MusicBoxMovesToTheNextTrackAndStopsWhileMusicIsOff()
    {
        MusicBox box = Find<MusicBox>();
        AudioSource source = box.GetComponent<AudioSource>();
        // currentIndex is private, so reflection reads it.
        System.Reflection.FieldInfo index = typeof(MusicBox).GetField("currentIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        int playing = (int)index.GetValue(box);
        source.Stop();
        EngineLoop.Step();
        Assert.True(source.isPlaying);
        // A stopped source is restarted on the next frame with the next clip, wrapping: with 3
        // clips index 2 goes to 0.
        Assert.Equal((playing + 1) % box.clips.Length, (int)index.GetValue(box));

        PersistenData.Music = false;
        EngineLoop.Run(1);
        Assert.False(source.isPlaying);
        PersistenData.Music = true;
        // Turning music on starts playback again without a frame passing.
        Assert.True(source.isPlaying);
        NoExceptions();
    }

    [Fact]
    public void StickmanFlashesDrawsFlatStaysInPlaneTurnsAndStrides()
    {
        StartEndless();
        // Hidden controls leave the player's run animation alone.
        game.playerController.HideController(false);
        CharacterRenderer look = Player.GetComponent<CharacterRenderer>();
        // A hit sets the hit colour at once; it is still fading at 0.25 s and back to the base
        // colour by 0.55 s, and the base is the first player colour.
        Player.ShowHit();
        Assert.Equal(look.hitColor, look.lines[0].startColor);
        EngineLoop.Run(0.25f);
        Assert.NotEqual(look.baseColor, look.lines[0].startColor);
        EngineLoop.Run(0.3f);
        Assert.Equal(look.baseColor, look.lines[0].startColor);
        Assert.Equal(game.playerColors[0], look.baseColor);

        Transform hip = Player.mainRig.transform;
        // The hip is pushed 2 units off the plane and turned 90° about y; one step brings x back
        // to 0, and the line renderer's second point is the hip at x 0.
        hip.position += Vector3.right * 2;
        hip.rotation = Quaternion.Euler(0, 90, 0);
        CharacterRotation rotation = Player.GetComponent<CharacterRotation>();
        rotation.lookingRight = true;
        // Torque about y rises while looking right and falls while looking left, read as changes
        // in the running total.
        float torque = Player.mainRig.totalTorque.y;
        EngineLoop.Step();
        Assert.Equal(0, hip.position.x);
        Near(new Vector3(0, hip.position.y, hip.position.z), Player.GetComponentInChildren<PartRenderer>().GetComponent<LineRenderer>().GetPosition(1));
        Assert.True(Player.mainRig.totalTorque.y > torque);
        rotation.lookingRight = false;
        torque = Player.mainRig.totalTorque.y;
        EngineLoop.Step();
        Assert.True(Player.mainRig.totalTorque.y < torque);

        CharacterStep step = Player.GetComponent<CharacterStep>();
        CharacterJoint knee = Player.GetComponentInChildren<CharacterJoint>();
        Rigidbody leg = knee.GetComponent<Rigidbody>();
        // Running tightens the knee spring to 40 and a grounded step adds leg torque; stopping
        // sets 4 and adds no more stride torque, so the total stays equal after a step.
        step.PlayRunAnimation();
        Assert.Equal(40, knee.twistLimitSpring.spring);
        Touch(Player.GetComponentInChildren<PartCheckCollision>(), Vector3.up);
        EngineLoop.Step();
        Assert.NotEqual(Vector3.zero, leg.totalTorque);
        step.StopRunAnimation();
        Assert.Equal(4, knee.twistLimitSpring.spring);
        Vector3 stride = leg.totalTorque;
        EngineLoop.Step();
        Assert.Equal(stride, leg.totalTorque);
        NoExceptions();
    }
}
