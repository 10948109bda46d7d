/*
 * Checks the main menu, options, language, daily missions and saved data of the built scene, each
 * test on a fresh engine from GameTest. Buttons are driven through Tap, so each call is followed
 * by a frame, and PersistenData and PlayerPrefs are read back to see what was stored. Restart
 * tears down the scene root and builds a new one without resetting the engine, so a second run
 * reads the saves the first one wrote; the options, language and mission tests depend on that.
 * Most tests end with NoExceptions, so an exception logged by the engine fails them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// The color the options give an On setting; it is compared with the sprite color, together
    /// with the label text, as one tuple.
    /// </summary>
    static readonly Color On = new Color32(38, 147, 40, 255);

    [Fact]
    public void MenuStartsWithItsLabelsCoinsDemoFightersMusicAndMissions()
    {
        Assert.Contains("Adventure", Labels());
        Assert.Contains("Endless", Labels());
        Assert.Equal("0", game.shopcoin.lbCoin.text);
        Assert.Equal(game.buttonAdventure.to, game.buttonAdventure.transform.localPosition);
        Assert.True(Find<MusicBox>().GetComponent<AudioSource>().isPlaying);
        Assert.Equal(3, game.dailyMission.missions.Length);
        // Ten more seconds of frames let the menu run, so any exception it logs in that time is
        // caught by NoExceptions.
        EngineLoop.Run(10);
        NoExceptions();
    }

    /// <summary>A second run on the same saves: the old scene goes, a new one is built and started.</summary>
    Game Restart()
    {
        // Destroying the parent of the Game removes the whole scene root, and the Step lets that
        // destroy take effect before the new build. No EngineLoop.Reset is called, so the rebuilt
        // scene reads the saves written so far.
        UnityEngine.Object.Destroy(game.transform.parent.gameObject);
        EngineLoop.Step();
        Game again = GameScene.Build();
        EngineLoop.Run(1);
        return again;
    }

    [Fact]
    public void EscapeAsksBeforeQuittingAndExitQuits()
    {
        MenuUI menu = game.menuUI;
        // Escape arrives as key input and is read on the next frame. Only the confirm panel opens;
        // quitting waits for Exit.
        EngineLoop.PressKeys(KeyCode.Escape);
        EngineLoop.Step();
        Assert.True(menu.confirmExit.activeSelf);
        Assert.Contains("Do you really want to quit?", Labels());
        Assert.False(EngineLoop.QuitRequested);
        Tap(menu.HideConfirmExit);
        Assert.False(menu.confirmExit.activeSelf);
        // A second Escape reopens the dialog, so Exit is tapped from a shown confirm panel.
        EngineLoop.PressKeys(KeyCode.Escape);
        EngineLoop.Step();
        Tap(menu.Exit);
        Assert.True(EngineLoop.QuitRequested);
        NoExceptions();
    }

    [Fact]
    public void OptionsFlipSoundAndMusicAndKeepThemForTheNextRun()
    {
        OptionsUI options = game.menuUI.options;
        AudioSource music = Find<MusicBox>().GetComponent<AudioSource>();
        Tap(game.menuUI.ShowOptions);
        Tap(options.ClickShow);
        Assert.True(options.ShowPanel.activeSelf);
        // A fresh start shows sound On.
        Assert.Equal(("On", On), (options.lbSound.text, options.sprSound.color));
        Tap(options.SoundButton);
        Tap(options.MusicButton);
        // A second of frames passes after both taps before the labels, colors, stored flag and
        // music source are checked.
        EngineLoop.Run(1);
        Assert.Equal(("Off", Color.grey), (options.lbSound.text, options.sprSound.color));
        Assert.Equal(("Off", Color.grey), (options.lbMusic2.text, options.sprMusic2.color));
        Assert.False(PersistenData.Sound);
        Assert.False(music.isPlaying);
        Tap(options.ClickHide);
        Assert.False(options.ShowPanel.activeSelf);

        // The rebuilt scene reads the stored settings: music stays silent and its label says Off
        // before any tap.
        Game again = Restart();
        Assert.False(Find<MusicBox>().GetComponent<AudioSource>().isPlaying);
        Assert.Equal("Off", again.menuUI.options.lbMusic.text);
        Tap(again.menuUI.options.MusicButton);
        Assert.Equal(("On", On), (again.menuUI.options.lbMusic.text, again.menuUI.options.sprMusic.color));
        Assert.True(Find<MusicBox>().GetComponent<AudioSource>().isPlaying);
        // A destroyed music box leaves the music event.
        MusicBox box = Find<MusicBox>();
        UnityEngine.Object.Destroy(box);
        EngineLoop.Step();
        // A null event is replaced by an empty array, so GetInvocationList is never called on
        // null. The check then asks that no handler has the destroyed box as its target.
        Assert.DoesNotContain(PersistenData.OnMusicChange?.GetInvocationList() ?? Array.Empty<Delegate>(), d => ReferenceEquals(d.Target, box));
        NoExceptions();
    }

    [Fact]
    public void LanguageStepsWrapBothWaysAndRelabelTheGame()
    {
        OptionsUI options = game.menuUI.options;
        // By reflection, reads every UILabel field of GameLanguguage from game.language, adds the
        // sound label and keeps only labels with text. Each of these must change on a language
        // switch.
        UILabel[] texts = typeof(GameLanguguage).GetFields().Where(f => f.FieldType == typeof(UILabel))
            .Select(f => (UILabel)f.GetValue(game.language)).Append(options.lbSound).Where(l => l.text != "").ToArray();
        string[] english = texts.Select(l => l.text).ToArray();
        Tap(options.ClickShow);
        // Prev from language 0 wraps to 1. The later Next and Prev taps show that both directions
        // step between the two indices.
        Tap(options.PrevLanguageButton);
        Assert.Equal((1, "Tiếng Việt"), (PersistenData.Language, options.lbLanguage.text));
        Assert.Equal(("Phiêu lưu", "Bật"), (game.language.lbAdventure.text, options.lbSound.text));
        // Every collected label now differs from its English text, and none is left empty.
        Assert.All(texts.Zip(english), pair => Assert.NotEqual(pair.Second, pair.First.text));
        Assert.All(texts, l => Assert.NotEmpty(l.text));
        Tap(options.NextLanguageButton);
        Assert.Equal((0, "English"), (PersistenData.Language, options.lbLanguage.text));
        Assert.Equal("Adventure", game.language.lbAdventure.text);
        Tap(options.NextLanguageButton);
        Assert.Equal(1, PersistenData.Language);
        Tap(options.PrevLanguageButton);
        Assert.Equal(0, PersistenData.Language);
        // The last Next leaves language 1 stored, which the rebuilt scene must show.
        Tap(options.NextLanguageButton);

        Game again = Restart();
        Assert.Equal("Cửa hàng", again.language.lbShop.text);
        Assert.Equal("Tiếng Việt", again.menuUI.options.lbLanguage.text);
        // Destroyed labels leave the language event.
        UnityEngine.Object.Destroy(again.language);
        EngineLoop.Step();
        // The same null-tolerant check as for the music event, here on the destroyed language
        // component.
        Assert.DoesNotContain(PersistenData.OnLanguageChange?.GetInvocationList() ?? Array.Empty<Delegate>(), d => ReferenceEquals(d.Target, again.language));
        NoExceptions();
    }

    [Fact]
    public void RestorePurchasesReachesBillingAndRestoresNothing()
    {
        Tap(game.menuUI.options.ClickShow);
        Tap(game.menuUI.options.RestorePurchaseButton);
        EngineLoop.Run(1);
        // With no purchases to restore, coins stay 0 and no unlocked items are written.
        Assert.Equal(0, PersistenData.Coin);
        Assert.Equal("", PlayerPrefs.GetString("UnlockedItemData"));
        NoExceptions();
    }

    [Fact]
    public void LanguagePopupListsTheKnownLanguagesAndSetsTheChosenOne()
    {
        Tap(game.menuUI.options.ClickShow);
        UIPopupList popup = Find<UIPopupList>();
        // The popup holds Localization's known languages and shows the current one.
        Assert.Equal(Localization.knownLanguages, popup.items);
        Assert.Equal(Localization.language, popup.value);
        // Any language other than the shown one, so the setter visibly changes
        // Localization.language.
        string other = Localization.knownLanguages.First(l => l != popup.value);
        try
        {
            popup.value = other;
            Assert.Equal(other, Localization.language);
        }
        finally
        {
            // Localization.language is static and outlives the scene. The finally puts the first
            // known language back even when an assert fails.
            Localization.language = Localization.knownLanguages[0];
        }
        NoExceptions();
    }

    [Fact]
    public void FinishedMissionIsCollectedOnceForItsReward()
    {
        Mission[] missions = game.dailyMission.missions;
        // Progress equal to its Amount finishes mission 0. Coins are set afterwards, so the reward
        // shows as one step above 100.
        game.dailyMission.AddMissionProgress(missions[0].type, missions[0].Amount);
        PersistenData.Coin = 100;
        Tap(game.menuUI.achievements.Show);
        // Find's order puts the finished mission first and an open one second, as the asserts on
        // their texts and buttons check.
        DailyMissionPrefab done = Find<DailyMissionPrefab>(0);
        DailyMissionPrefab open = Find<DailyMissionPrefab>(1);
        Assert.Equal(missions[1].Description, open.lbDesc.text);
        // An untouched mission reads 0 over its Amount, and its reward is shown with a plus sign.
        Assert.Equal("0/" + missions[1].Amount, open.lbProgress.text);
        Assert.Equal("+" + missions[1].Reward, open.lbReward.text);
        Assert.True(done.buttonCollect.activeSelf);
        Assert.False(open.buttonCollect.activeSelf);
        // Tapping an unfinished mission pays nothing.
        Tap(open.ClickItem);
        Assert.Equal(100, PersistenData.Coin);
        Tap(done.ClickItem);
        Assert.Equal(100 + missions[0].Reward, PersistenData.Coin);
        Assert.False(done.buttonCollect.activeSelf);
        Assert.True(done.collectedObject.activeSelf);
        // A second tap on a collected mission pays nothing: coins stay at 100 plus one reward.
        Tap(done.ClickItem);
        Assert.Equal(100 + missions[0].Reward, PersistenData.Coin);
        NoExceptions();
    }

    [Fact]
    public void MissionsAreMadeOnceADayKeptAcrossRunsAndProgressOnlyTheirType()
    {
        DailyMissionController daily = game.dailyMission;
        Mission[] first = daily.missions;
        Assert.Equal(3, first.Select(m => m.type).Distinct().Count());
        // A MissionType that none of the three missions uses; progress on it must change nothing.
        MissionType missing = Enum.GetValues<MissionType>().First(t => first.All(m => m.type != t));
        daily.AddMissionProgress(missing, 5);
        // Progress adds up per mission: 2 then 3 give 5. Mission 2 gets 50 more than its Amount
        // and stops at the Amount, and mission 0 stays at 0.
        daily.AddMissionProgress(first[1].type, 2);
        daily.AddMissionProgress(first[1].type, 3);
        daily.AddMissionProgress(first[2].type, first[2].Amount + 50);
        Assert.Equal(new[] { 0f, 5f, first[2].Amount }, first.Select(m => m.CurrentProgress));
        Assert.True(first[2].IsDone);
        // Collected is set by hand to check that the flag is saved with the rest.
        first[2].Collected = true;

        DailyMissionController again = Restart().dailyMission;
        // Type, amount, progress and collected state all come back the same after the rebuild.
        Assert.Equal(first.Select(m => (m.type, m.Amount, m.CurrentProgress, m.Collected)), again.missions.Select(m => (m.type, m.Amount, m.CurrentProgress, m.Collected)));

        // Each of the twenty rounds writes an old stored day, so CheckMissions draws new missions
        // every time. The repeated draws check that types stay distinct and fresh missions start
        // at zero, uncollected.
        for (int day = 0; day < 20; day++)
        {
            PlayerPrefs.SetString("DailyRewardDay", "1990:1:1:0");
            again.CheckMissions();
            Assert.Equal(3, again.missions.Select(m => m.type).Distinct().Count());
            Assert.All(again.missions, m => Assert.True(m.CurrentProgress == 0 && m.Amount > 0 && !m.Collected));
        }
        // CheckMissions stores today as the reward day.
        Assert.Equal(DateTime.Today, PersistenData.DailyRewardDay);
        NoExceptions();
    }

    [Fact]
    public void SavedDataKeepsItsRules()
    {
        // Stars keep the best: 3 then 1 on level 2 leaves 3, and level 7 gets 2. The other levels
        // stay -1, and the count sums only the set ones: 3 + 2 = 5.
        PersistenData.SetLevelStar(1, 2, 3);
        PersistenData.SetLevelStar(1, 2, 1);
        PersistenData.SetLevelStar(1, 7, 2);
        Assert.Equal(new[] { -1, -1, 3, -1, -1, -1, -1, 2 }, PersistenData.GetAdventureStars(1));
        Assert.Equal(5, PersistenData.GetAdventureStarCount(1));

        // A repeated purchase is stored once in the colon-separated list, and owning Weapon12 does
        // not count as owning Weapon1.
        PersistenData.addNewPurchaseData("Weapon12");
        PersistenData.addNewPurchaseData("Weapon12");
        Assert.Single(PlayerPrefs.GetString("UnlockedItemData").Split(':'), "Weapon12");
        Assert.False(PersistenData.checkHasItem("Weapon1"));

        // UseWeapon ignores weapons that are not owned: weapon 1 before its purchase and weapon 3
        // afterwards leave the choice as it was. UseWeapon(-1) clears it.
        PersistenData.UseWeapon(1);
        Assert.Equal(-1, PersistenData.UsingWeapon);
        PersistenData.addNewPurchaseData("Weapon1");
        PersistenData.UseWeapon(1);
        PersistenData.UseWeapon(3);
        Assert.Equal(1, PersistenData.UsingWeapon);
        PersistenData.UseWeapon(-1);
        Assert.Equal(-1, PersistenData.UsingWeapon);

        // With no stored day, the getters fall back to a fixed day and progress -1.
        // SaveRewardProgress stamps today with the given progress.
        PlayerPrefs.DeleteKey("DailyRewardDay");
        Assert.Equal((new DateTime(1990, 1, 1), -1), (PersistenData.DailyRewardDay, PersistenData.DailyRewardProgress));
        PersistenData.SaveRewardProgress(4);
        Assert.Equal((DateTime.Today, 4), (PersistenData.DailyRewardDay, PersistenData.DailyRewardProgress));
    }
}
