/*
 * Plays fights through the built scene: adventure and endless runs, the revive offer, pause, the
 * backpack, weapon drops, falling boxes, the debug keys and leaving a game. Helpers play the
 * physics engine's part: TouchBorder reports a body part hitting the map's left border, ShootBy
 * hits a part with a new bullet, and a Collide on the holder rig picks up a weapon. Fights are
 * timed with EngineLoop.Run, and the H key kills the bots, so WinAfter and LoseByNoThanks reach
 * the post-game panel. Replays reuse the same scene, so coins, stars and owned weapons build up
 * across the fights of one test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Play: adventure select and levels, endless waves, how to play, pause, revive, the
/// backpack, weapon drops and boxes, the debug keys, and leaving a game.
/// </summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// The player's fighter. The tests treat game.players from index 1 onward as the bots.
    /// </summary>
    CharacterInformation Player => game.playerController.info;

    /// <summary>
    /// Marks each id as owned by storing a purchase named Weapon plus the id, the same key form the
    /// saved-data test checks.
    /// </summary>
    static void Own(params int[] weaponIds)
    {
        foreach (int id in weaponIds)
            PersistenData.addNewPurchaseData("Weapon" + id);
    }

    /// <summary>
    /// Key input, then one frame so the game reads it.
    /// </summary>
    static void PressKey(KeyCode key)
    {
        EngineLoop.PressKeys(key);
        EngineLoop.Step();
    }

    /// <summary>The engine's part: a body part of the fighter touches the map's left border.</summary>
    static void TouchBorder(CharacterInformation fighter)
    {
        // The child box collider named Left of the active Map. Touching it with the main rig kills
        // the fighter, as the asserts after each call show.
        GameObject border = Find<Map>().GetComponentsInChildren<BoxCollider>().First(b => b.name == "Left").gameObject;
        Collide(fighter.mainRig.GetComponent<CharacterPart>(), border);
    }

    /// <summary>
    /// Looked up on each use, so it finds the offer in the current scene.
    /// </summary>
    static WatchVideoContinue ReviveOffer => Find<WatchVideoContinue>();

    static float Health(CharacterInformation fighter) => fighter.GetComponent<CharacterHealth>().currentHealth;

    /// <summary>Win the level on screen: H hits the bots, then the post-game panel comes up.</summary>
    void WinAfter(float seconds)
    {
        // H kills all bots, and the three seconds after that let the win reach the post-game
        // panel.
        EngineLoop.Run(seconds);
        PressKey(KeyCode.H);
        EngineLoop.Run(3);
    }

    /// <summary>Die, then turn down the revive offer; the post-game panel comes up.</summary>
    void LoseByNoThanks()
    {
        // The offer shows about half a second after death, so one second is enough before turning
        // it down.
        TouchBorder(Player);
        EngineLoop.Run(1);
        Tap(ReviveOffer.NoThanks);
        EngineLoop.Run(3);
    }

    /// <summary>The engine's part: a bullet of that shooter hits a body part.</summary>
    void ShootBy(CharacterInformation shooter, GameObject part, float damage)
    {
        // A copy of the first pooled weapon's bullet prefab is given the damage and the shooter,
        // then reported as hitting the part. The shooter is then credited with the kill.
        Bullet bullet = Object.Instantiate(game.weaponPool[0].bulletPrefab);
        bullet.SetBullet(damage, shooter);
        Collide(bullet, part);
    }

    void ReplayFight()
    {
        // Same path as StartAdventure after Replay: the weapon panel is tapped through only when
        // it shows, then 3.5 s of countdown pass.
        Tap(game.ingameUI.Replay);
        Tap(game.ingameUI.ShowSelectWeapon);
        if (game.ingameUI.panelSelectWeapon.activeSelf)
            Tap(game.ingameUI.StartPlayGame);
        EngineLoop.Run(3.5f);
    }

    /// <summary>Replays the fight until the 15 % roll sets boxes falling; 5 s pass before the first.</summary>
    void FightUntilBoxesFall()
    {
        // Each round runs 5.1 s, just past the 5 s before the first box. At 15 % a fight, 59
        // misses in a row come about once in fifteen thousand runs, so the assert only ends what
        // would otherwise loop forever.
        for (int fights = 1; ; fights++)
        {
            EngineLoop.Run(5.1f);
            if (Object.FindObjectsOfType<BombCrate>().Length > 0)
                return;
            Assert.True(fights < 60, "no boxes in 60 fights");
            ReplayFight();
        }
    }

    /// <summary>Leaves the game with that button: after a frame no fighter, weapon or box of it is left.</summary>
    void LeaveAndCheck(System.Action leave)
    {
        // The fighters, weapons and boxes are copied before leaving, so the checks still reach the
        // old game's objects after game.players changes.
        CharacterInformation[] fighters = game.players.ToArray();
        Object[] things = Object.FindObjectsOfType<Weapon>().Cast<Object>().Concat(Object.FindObjectsOfType<BombCrate>()).ToArray();
        Assert.NotEmpty(things);
        Tap(leave);
        EngineLoop.Step();
        // Unity's == null is true for destroyed objects, so every copied object must be gone one
        // frame after the tap.
        Assert.All(fighters.Concat(things), thing => Assert.True(thing == null));
        Assert.Empty(Object.FindObjectsOfType<BombCrate>());
        Assert.Empty(Object.FindObjectsOfType<Weapon>());
        // After Next Level or Replay a new fight has started, and its only fighters are
        // game.players. After To Menu this check is skipped.
        if (game.inGameplay)
            Assert.Equal(game.players, Object.FindObjectsOfType<CharacterInformation>());
    }

    [Fact]
    public void AdventurePanelShowsStarsAndTheRequirementAndOpensOnlyTheFirstLevel()
    {
        Tap(game.adventureUI.ShowAdventurePanel);
        AdventureItem first = game.adventureUI.items[0], second = game.adventureUI.items[1];
        Assert.True(game.adventureUI.ShowPanel.activeSelf);
        // Eight levels of three stars each give the 24; none is won yet.
        Assert.Equal("0/24", first.lbStarCount.text);
        Assert.False(first.lbRequire.gameObject.activeSelf);
        Assert.True(second.lbRequire.gameObject.activeSelf);
        Assert.Equal("Needs 10 stars", second.lbRequire.text);
        Assert.True(first.items[0].opener.activeSelf);
        Assert.False(first.items[0].locker.activeSelf);
        Assert.True(first.items[1].locker.activeSelf);
        Assert.True(second.items[0].locker.activeSelf);
        // 0 marks an open level without stars and -1 a locked one. Only the first level of the
        // first adventure is open.
        Assert.Equal(new[] { 0, -1, -1, -1, -1, -1, -1, -1 }, PersistenData.GetAdventureStars(0));

        // Taps on locked levels neither open the fight panel nor close the adventure panel.
        Tap(first.items[1].ClickItem);
        Tap(second.items[0].ClickItem);
        Assert.True(game.adventureUI.ShowPanel.activeSelf);
        Assert.False(game.ingameUI.ShowPanel.activeSelf);

        Tap(game.adventureUI.HideAdventurePanel);
        Assert.False(game.adventureUI.ShowPanel.activeSelf);
        Assert.True(game.menuUI.ShowPanel.activeSelf);

        // Ten stars, the second adventure's requirement, open its first level.
        PlayerPrefs.SetString("Adventure0", "3:3:3:1:-1:-1:-1:-1");
        // The stars written straight to PlayerPrefs add up to 3 + 3 + 3 + 1 = 10 and are read when
        // the panel is shown again.
        Tap(game.adventureUI.ShowAdventurePanel);
        Assert.Equal("10/24", first.lbStarCount.text);
        Assert.False(second.lbRequire.gameObject.activeSelf);
        Assert.True(second.items[0].opener.activeSelf);
        Assert.True(second.items[1].locker.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void AdventureWinWithAChosenWeaponShowsKillsTimeCoinsAndOpensTheNextLevel()
    {
        Own(1);
        Tap(game.adventureUI.ShowAdventurePanel);
        Tap(game.adventureUI.items[0].items[0].ClickItem);
        Assert.True(game.ingameUI.panelHowToPlay.activeSelf);
        Tap(game.ingameUI.ShowSelectWeapon);
        // With only weapon 1 owned, the list has two entries: no weapon and the shotgun.
        Assert.Equal(new[] { "No weapon", "Shotgun" }, Object.FindObjectsOfType<SelectWeaponPrefab>().Select(p => p.lbName.text));
        Tap(Find<SelectWeaponPrefab>(1).ClickItem);
        Assert.Equal(1, PersistenData.UsingWeapon);
        Tap(game.ingameUI.StartPlayGame);
        // The countdown starts at 3. Once 3.5 s have passed, the wave name shows and the player
        // holds weapon 1.
        Assert.Equal("3", game.ingameUI.lbTime.text);
        EngineLoop.Run(3.5f);
        Assert.Equal("Green Hills-Level 1", game.ingameUI.lbWaveName.text);
        Assert.Equal(1, Player.GetComponentInChildren<Weapon>().id);

        WinAfter(1);
        Assert.True(game.ingameUI.panelPostGame.activeSelf);
        Assert.Equal("You win", game.ingameUI.lbWinOrLoose.text);
        Assert.Equal("3", game.ingameUI.lbKillA.text);
        Assert.Equal("1.8s", game.ingameUI.lbTimeA.text);
        // 3 kills in 1.8 s pay 160, all of it added to coins. The level gets 3 stars, and level 2
        // turns from -1 to 0, open.
        Assert.Equal("160", game.ingameUI.lbCoinA.text);
        Assert.Equal(160, PersistenData.Coin);
        Assert.Equal(new[] { 3, 0, -1 }, PersistenData.GetAdventureStars(0).Take(3));
        Assert.True(game.ingameUI.buttonNextLevelA.activeSelf);

        // Next Level goes straight to the next level's how-to-play guide.
        Tap(game.ingameUI.NextLevel);
        Assert.Equal("Green Hills-Level 2", game.ingameUI.lbWaveName.text);
        Assert.True(game.ingameUI.panelHowToPlay.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void AdventureCoinsFollowKillsAndTimeAndStarsKeepTheBest()
    {
        StartAdventure();
        WinAfter(1);
        Assert.Equal(160, PersistenData.Coin);

        ReplayFight();
        // A bot lost to the border is not the player's kill, so this win counts 2.
        TouchBorder(game.players[1]);
        WinAfter(30);
        Assert.Equal("2", game.ingameUI.lbKillA.text);
        // After more than 30 s there is no speed bonus, and 2 kills earn 60, that is 30 a kill.
        // Three kills at that rate plus the full 70 bonus matches the 160 of the first win. Coins
        // add up to 220, and the stars stay at the best, 3.
        Assert.Equal("60", game.ingameUI.lbCoinA.text);
        Assert.Equal(220, PersistenData.Coin);
        Assert.Equal(3, PersistenData.GetAdventureStars(0)[0]);

        // Between 15 s and 30 s the speed bonus shrinks from 70 to 0; this win takes about 21 s.
        ReplayFight();
        WinAfter(20);
        // The bounds only ask for part of the bonus: more than the 90 that three kills pay without
        // it, and less than the full 160.
        Assert.InRange(int.Parse(game.ingameUI.lbCoinA.text), 91, 159);
        NoExceptions();
    }

    [Fact]
    public void AdventureLostByNoThanksOrByTheCountdownPaysNothingAndOpensNothing()
    {
        StartAdventure();
        // The player's 1000-damage bullet kills a bot before the player dies, so the lost fight
        // still shows one kill.
        ShootBy(Player, game.players[1].mainRig.gameObject, 1000);
        LoseByNoThanks();
        Assert.True(game.ingameUI.panelPostGame.activeSelf);
        Assert.Equal("You lose", game.ingameUI.lbWinOrLoose.text);
        Assert.Equal("1", game.ingameUI.lbKillA.text);
        Assert.Equal("0", game.ingameUI.lbCoinA.text);
        Assert.Equal(0, PersistenData.Coin);
        // A loss hides double coins and next level, and level 2 stays locked.
        Assert.False(game.ingameUI.x2CoinButtonA.activeSelf);
        Assert.False(game.ingameUI.buttonNextLevelA.activeSelf);
        Assert.Equal(new[] { 0, -1 }, PersistenData.GetAdventureStars(0).Take(2));

        ReplayFight();
        TouchBorder(Player);
        // The offer lasts ten seconds: 10.4 s after death it still shows, by 10.6 s it has closed
        // on its own, and the post-game panel follows.
        EngineLoop.Run(10.4f);
        Assert.True(ReviveOffer.panel.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.False(ReviveOffer.panel.activeSelf);
        EngineLoop.Run(2.6f);
        Assert.True(game.ingameUI.panelPostGame.activeSelf);
        Assert.Equal("You lose", game.ingameUI.lbWinOrLoose.text);
        Assert.Equal(0, PersistenData.Coin);
        NoExceptions();
    }

    [Fact]
    public void TheNextAdventureOpensAfterTheLastLevelOnlyWithEnoughStars()
    {
        PlayerPrefs.SetString("Adventure0", "1:1:1:1:1:1:1:0");
        Tap(game.adventureUI.ShowAdventurePanel);
        Tap(game.adventureUI.items[0].items[7].ClickItem);
        Tap(game.ingameUI.ShowSelectWeapon);
        EngineLoop.Run(3.5f);
        TouchBorder(game.players[1]);
        WinAfter(1);
        Assert.Equal(2, PersistenData.GetAdventureStars(0)[7]);
        Assert.False(game.ingameUI.buttonNextLevelA.activeSelf);
        Assert.Equal(-1, PersistenData.GetAdventureStars(1)[0]);

        ReplayFight();
        WinAfter(1);
        Assert.True(game.ingameUI.buttonNextLevelA.activeSelf);
        Assert.Equal(0, PersistenData.GetAdventureStars(1)[0]);
        Tap(game.ingameUI.NextLevel);
        Assert.Equal("Iron Fort-Level 1", game.ingameUI.lbWaveName.text);
        NoExceptions();
    }

    [Fact]
    public void ReviveOfferCountsTenSecondsAndRevivesAtTheSpawnPointTwelveUp()
    {
        StartAdventure();
        EngineLoop.Run(1);
        TouchBorder(Player);
        Assert.False(Player.isAlive);
        // The offer appears between 0.4 s and 0.6 s after death and freezes all fighters.
        EngineLoop.Run(0.4f);
        Assert.False(ReviveOffer.panel.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.True(ReviveOffer.panel.activeSelf);
        Assert.All(game.players, fighter => Assert.True(fighter.freeze));
        UILabel count = ReviveOffer.panel.GetComponentsInChildren<UILabel>().First(l => l.name == "lbTimeCount");
        // The count reads 9 at once and 5 after 4.7 s more. The No Thanks button appears only once
        // 5 s have passed.
        Assert.Equal("9", count.text);
        EngineLoop.Run(4.7f);
        Assert.Equal("5", count.text);
        Assert.False(ReviveOffer.nothanksbutton.activeSelf);
        EngineLoop.Run(0.3f);
        Assert.True(ReviveOffer.nothanksbutton.activeSelf);

        Tap(ReviveOffer.WatchAdsToRevive);
        Assert.False(ReviveOffer.panel.activeSelf);
        Assert.True(Player.isAlive);
        // Reviving gives 175 health, places the player 12 up from game.revivePos, unfreezes
        // everyone and gives the buttons back.
        Assert.Equal(175, Health(Player));
        Assert.Equal(game.revivePos + Vector3.up * 12, Player.transform.position);
        Assert.All(game.players, fighter => Assert.False(fighter.freeze));
        Assert.True(game.playerController.buttonsGroup.activeSelf);

        // One offer a game: a second death ends it.
        EngineLoop.Run(1);
        TouchBorder(Player);
        EngineLoop.Run(1);
        // No offer comes after the second death, and the loss follows within 2.5 s.
        Assert.False(ReviveOffer.panel.activeSelf);
        EngineLoop.Run(2.5f);
        Assert.Equal("You lose", game.ingameUI.lbWinOrLoose.text);
        NoExceptions();
    }

    [Fact]
    public void EndlessWaveClearedBringsAStrongerWaveAndGameOverScores()
    {
        StartEndless();
        Assert.Equal("Wave 1", game.ingameUI.lbWaveName.text);
        // Wave 1 bots start with 150 health, and three loose weapons lie on the map.
        Assert.Equal(150, Health(game.players[1]));
        Weapon[] loose = Object.FindObjectsOfType<Weapon>();
        Assert.Equal(3, loose.Length);

        PressKey(KeyCode.H);
        // A fall in the slow motion after the wave is cleared: the next wave brings the player back, with no offer over it.
        EngineLoop.Run(0.2f);
        TouchBorder(Player);
        EngineLoop.Run(2);
        Assert.Equal("Wave 2", game.ingameUI.lbWaveName.text);
        // The wave change brings the player back to life without the offer.
        Assert.True(Player.isAlive);
        Assert.False(ReviveOffer.panel.activeSelf);
        // Wave 2 bots have 150 + 11 = 161 health, and wave 1's loose weapons are destroyed.
        Assert.All(game.players.Skip(1), bot => Assert.Equal(161, Health(bot)));
        Assert.All(loose, weapon => Assert.True(weapon == null));
        Map map = Find<Map>();
        Assert.Equal(Vector3.zero, map.transform.position);
        // Measured at the start of the new wave; the assert on it waits until the end of the test.
        float playerOffSpawn = Vector3.Distance(map.spawnPosition[0].position, Player.mainRig.position);

        EngineLoop.Run(3);
        LoseByNoThanks();
        Assert.True(game.ingameUI.panelEndless.activeSelf);
        // The labels are kills, headshots, waves, score and coins: 3 kills in 1 cleared wave score
        // 800 and pay 160, a fifth of the score.
        Assert.Equal(new[] { "3", "0", "1", "800", "160" }, new[] { game.ingameUI.lbKill, game.ingameUI.lbHeadShot, game.ingameUI.lbWaves, game.ingameUI.lbTotalScore, game.ingameUI.lbCoin }.Select(l => l.text));
        Assert.Equal(160, PersistenData.Coin);
        // Double coins adds nothing here; coins stay at 160.
        Tap(game.ingameUI.x2Coin);
        Assert.Equal(160, PersistenData.Coin);
        // The fighters were tweened onto the map's spawn points as the map slid in.
        Assert.InRange(playerOffSpawn, 0, 0.5f);
        NoExceptions();
    }

    [Fact]
    public void EndlessScoreCountsHeadshotsAndBotsGainElevenHealthAWaveUpTo250()
    {
        StartEndless();
        for (int wave = 0; wave <= 10; wave++)
        {
            // Bot health grows by 11 a wave and stops at +100: wave 9 gives 249 and wave 10 gives
            // 250.
            Assert.All(game.players.Skip(1), bot => Assert.Equal(150 + Mathf.Min(11 * wave, 100), Health(bot)));
            if (wave == 0)
            {
                // A 20-damage headshot takes 20 × 1.8 = 36, leaving 114.
                ShootBy(Player, game.players[1].headTransform.gameObject, 20);
                Assert.Equal(150 - 20 * 1.8f, Health(game.players[1]), 3);
            }
            if (wave < 10)
            {
                PressKey(KeyCode.H);
                // H and then 4.6 s bring the next wave before the loop checks its bots.
                EngineLoop.Run(4.6f);
            }
        }
        LoseByNoThanks();
        Assert.Equal("1", game.ingameUI.lbHeadShot.text);
        // One headshot, a score of 8010 and 1602 coins, again a fifth of the score.
        Assert.Equal("8010", game.ingameUI.lbTotalScore.text);
        Assert.Equal("1602", game.ingameUI.lbCoin.text);
        NoExceptions();
    }

    [Fact]
    public void HowToPlayGuidesCycleAroundBothWays()
    {
        Tap(game.menuUI.LoadEndless);
        Assert.True(game.ingameUI.panelHowToPlay.activeSelf);
        // The index in guideObjects of the guide that is centered now.
        int Centered() => System.Array.IndexOf(game.ingameUI.guideObjects, game.ingameUI.center.centeredObject.transform);
        Tap(game.ingameUI.NextGuide);
        for (int i = 0; i < 4; i++)
        {
            int before = Centered();
            Tap(game.ingameUI.NextGuide);
            // Next adds 1 modulo the 3 guides and Prev adds 2, one step back, so four steps each
            // way cross the wrap.
            Assert.Equal((before + 1) % 3, Centered());
        }
        for (int i = 0; i < 4; i++)
        {
            int before = Centered();
            Tap(game.ingameUI.PrevGuide);
            Assert.Equal((before + 2) % 3, Centered());
        }
        NoExceptions();
    }

    [Fact]
    public void PauseStopsTimeShowsSoundAndMusicAndResumeGivesTheControlsBack()
    {
        PersistenData.Music = false;
        StartAdventure();
        Tap(game.PauseGame);
        // Pause sets timeScale to 0 and hides the controls. Sound and music show their stored
        // values, with music set Off before the fight.
        Assert.Equal(0, Time.timeScale);
        Assert.True(game.ingameUI.pausePanel.activeSelf);
        Assert.Equal("On", game.ingameUI.lbSound.text);
        Assert.Equal("Off", game.ingameUI.lbMusic.text);
        Assert.False(game.playerController.buttonsGroup.activeSelf);
        Assert.False(game.joystickObject.activeSelf);
        float time = Time.time, tween = game.pauseTweener.tweenFactor;
        EngineLoop.Run(0.3f);
        Assert.Equal(time, Time.time);
        // Game time stands still through 0.3 s of frames, while the pause tween still moves.
        Assert.True(game.pauseTweener.tweenFactor > tween);

        Tap(game.ResumeGame);
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.ingameUI.pausePanel.activeSelf);
        Assert.True(game.playerController.buttonsGroup.activeSelf);
        Assert.True(game.joystickObject.activeSelf);

        Tap(game.PauseGame);
        // Going to the menu from pause puts timeScale back to 1.
        Tap(game.ingameUI.ToMenu);
        Assert.Equal(1, Time.timeScale);
        Assert.True(game.menuUI.ShowPanel.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void BackpackListsOwnedWeaponsAndEquipsOneInTheFirstGame()
    {
        Own(1, 3);
        StartAdventure();
        BackpackUI backpack = game.backpackUI;
        Assert.True(backpack.backPackGroup.activeSelf);
        // Owned ids 1 and 3 are listed in the backpack.
        Assert.Equal(new[] { 1, 3 }, Object.FindObjectsOfType<BackPackItemPrefab>().Select(item => item.id));
        Tap(backpack.ClickBackPack);
        Assert.True(backpack.lbGuide.gameObject.activeSelf);

        // Taking the second item, id 3, equips it on the player and removes it from the list, and
        // the guide label closes.
        Tap(Find<BackPackItemPrefab>(1).ClickThisItem);
        Assert.True(Player.GetComponent<CharacterFighting>().hasWeapon);
        Weapon weapon = Player.GetComponentInChildren<Weapon>();
        Assert.Equal(3, weapon.id);
        Assert.Equal(Player, weapon.owner);
        Assert.Equal(new[] { 1 }, Object.FindObjectsOfType<BackPackItemPrefab>().Select(item => item.id));
        Assert.False(backpack.lbGuide.gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void BackpackEquipsNothingWhileThePlayerIsFrozenBetweenWaves()
    {
        Own(1);
        StartEndless();
        BackPackItemPrefab shotgun = game.backpackUI.listItems[1];
        CharacterFighting fighting = Player.GetComponent<CharacterFighting>();
        Tap(shotgun.ClickThisItem);
        Assert.True(fighting.hasWeapon);
        // Equipping closes the backpack group.
        Assert.False(game.backpackUI.backPackGroup.activeSelf);

        PressKey(KeyCode.H);
        EngineLoop.Run(2);
        // Two seconds after the wave is cleared, the player is frozen and unarmed. Tapping the
        // shotgun then equips nothing and leaves the item in the list.
        Assert.True(Player.freeze);
        Assert.False(fighting.hasWeapon);
        Assert.True(shotgun.gameObject.activeInHierarchy);
        Tap(shotgun.ClickThisItem);
        Assert.False(fighting.hasWeapon);
        Assert.True(shotgun.gameObject.activeInHierarchy);

        // Once the next wave has started, the same item equips.
        EngineLoop.Run(3);
        Tap(shotgun.ClickThisItem);
        Assert.True(fighting.hasWeapon);
        NoExceptions();
    }

    [Fact]
    public void LooseWeaponsDropAtTheSpawnPointsAndUnownedOnesAreReplaced()
    {
        StartAdventure();
        Weapon[] first = Object.FindObjectsOfType<Weapon>();
        // One weapon lies on each weapon spawn, in the same order, with no owner.
        Assert.Equal(game.weaponSpawns.Select(spawn => spawn.position), first.Select(weapon => weapon.transform.position));
        Assert.All(first, weapon => Assert.Null(weapon.owner));
        // A touch by the holder rig picks the first weapon up.
        Collide(Player.holderRig.GetComponent<CharacterPart>(), first[0].gameObject);
        Assert.Equal(Player, first[0].owner);

        // After reDropTime the held weapon stays, the two loose ones are destroyed, and new loose
        // weapons lie on the spawns again.
        EngineLoop.Run(game.reDropTime);
        Assert.True(first[0] != null);
        Assert.True(first[1] == null && first[2] == null);
        Weapon[] loose = Object.FindObjectsOfType<Weapon>().Where(weapon => weapon.owner == null).ToArray();
        Assert.Equal(game.weaponSpawns.Select(spawn => spawn.position), loose.Select(weapon => weapon.transform.position));
        NoExceptions();
    }

    [Fact]
    public void ExplodingBoxesSometimesFallEveryOneAndAHalfSecondsUntilTheFightEnds()
    {
        StartAdventure();
        FightUntilBoxesFall();
        BombCrate box = Find<BombCrate>();
        // Boxes appear 6 up, with z between -10 and 10, and one more falls every 1.5 s.
        Assert.Equal(6, box.transform.position.y);
        Assert.InRange(box.transform.position.z, -10, 10);
        int count = Object.FindObjectsOfType<BombCrate>().Length;
        EngineLoop.Run(1.5f);
        Assert.Equal(count + 1, Object.FindObjectsOfType<BombCrate>().Length);

        // After the win, no more boxes fall over the next 3 s.
        WinAfter(0);
        count = Object.FindObjectsOfType<BombCrate>().Length;
        EngineLoop.Run(3);
        Assert.Equal(count, Object.FindObjectsOfType<BombCrate>().Length);
        NoExceptions();
    }

    [Fact]
    public void DebugKeysGiveThePlayerAWeaponAndKillTheThreeBots()
    {
        StartAdventure();
        // O gives the player a weapon. H then kills the three bots, and each counts as a kill for
        // the player.
        PressKey(KeyCode.O);
        Weapon weapon = Player.GetComponentInChildren<Weapon>();
        Assert.Equal(Player, weapon.owner);
        Assert.True(Player.GetComponent<CharacterFighting>().hasWeapon);

        PressKey(KeyCode.H);
        Assert.All(game.players.Skip(1), bot => Assert.False(bot.isAlive));
        Assert.True(Player.isAlive);
        Assert.Equal(3, Player.kills);
        NoExceptions();
    }

    [Fact]
    public void LeavingAGameByNextLevelReplayOrMenuLeavesNothingOfItBehind()
    {
        StartAdventure();
        FightUntilBoxesFall();
        PressKey(KeyCode.O);
        // Each leave is checked on a fight where the player holds a weapon from O; the first fight
        // also has boxes.
        WinAfter(0);
        LeaveAndCheck(game.ingameUI.NextLevel);
        // Next Level and Replay each start a new fight before the next O.
        Tap(game.ingameUI.ShowSelectWeapon);
        EngineLoop.Run(3.5f);
        PressKey(KeyCode.O);
        LeaveAndCheck(game.ingameUI.Replay);
        Tap(game.ingameUI.ShowSelectWeapon);
        EngineLoop.Run(3.5f);
        PressKey(KeyCode.O);
        LeaveAndCheck(game.ingameUI.ToMenu);
        // After To Menu, only the three demo fighters of the menu remain.
        Assert.All(Object.FindObjectsOfType<CharacterInformation>(), fighter => Assert.True(fighter.isDemo));
        Assert.Equal(3, Object.FindObjectsOfType<CharacterInformation>().Length);
        NoExceptions();
    }
}
