/*
 * Builds the game's whole scene and returns its Game component, wiring in code the references an
 * editor scene would hold. Build first clears the static PersistenData listeners. It then creates
 * an inactive root, builds the language, the Game, the services, the prefab templates, the stored
 * data and the menu and in-game UI beneath it, and cross-links their fields. Next it runs
 * SceneLoader's Fill, strips the prefab's health bar, clones the demo fighters and map, and moves
 * text fields with Move. The root is activated only at the end. Small helpers make named children;
 * the prefab builders read the static prefabs field, so Build sets it before calling any of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using static SceneLoader;

/// <summary>
/// The game's scene and prefabs, built in code: the objects, references and data Unity would load.
/// Prefabs sit under an inactive holder, so only their clones wake. The host and the tests both
/// start the game through Build.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Holder for every prefab template; Body, Map and Stickman add their objects under it. Each
    /// Build call replaces it with the new scene's holder.
    /// </summary>
    static Transform prefabs;

    public static Game Build()
    {
        // A fresh scene has no listeners left from an earlier one.
        PersistenData.OnCoinChange = null;
        PersistenData.OnLanguageChange = null;
        PersistenData.OnMusicChange = null;

        GameObject scene = new GameObject("Scene");
        // An inactive root keeps every component added below from waking until the root is
        // activated at the end, so each script starts with its references already filled.
        scene.SetActive(false);
        Transform root = scene.transform;
        prefabs = Obj("Prefabs", root).transform;
        // The holder stays inactive even after the root is activated. The templates themselves
        // stay active, so an Instantiate under an active parent gives a live clone.
        prefabs.gameObject.SetActive(false);

        // The language comes first: its Start loads the packs that the other scripts read.
        GameLanguguage language = Add<GameLanguguage>("Language", root);
        // Each pack is read from disk by Pack, so a missing en.json or vi.json makes Build throw
        // before any other object is made.
        language.languagePacks = new[] { Pack("en"), Pack("vi") };

        Game game = Add<Game>("Game", root);
        game.AllowComputer = true;
        // Four colours, as many as the health bars, name labels and spawn points built below.
        game.playerColors = new Color[] { new Color32(241, 110, 108, 255), new Color32(237, 190, 40, 255), new Color32(145, 194, 98, 255), new Color32(90, 163, 204, 255) };
        game.bgSprites = new[] { new Sprite { name = "Background0" }, new Sprite { name = "Background1" }, new Sprite { name = "Background2" } };
        // The three spawn points are children of the Game object, sitting 5 units up at z = -5, 0
        // and 5.
        game.weaponSpawns = new[] { At(Obj("WeaponSpawn0", game.transform), 0, 5, -5), At(Obj("WeaponSpawn1", game.transform), 0, 5, 0), At(Obj("WeaponSpawn2", game.transform), 0, 5, 5) };
        game.language = language;
        game.dailyMission = Add<DailyMissionController>("DailyMission", root);
        Camera camera = Add<Camera>("Main Camera", root);
        camera.transform.position = new Vector3(-20, 3, 0);

        GameObject music = Obj("Music", root);
        music.AddComponent<AudioSource>();
        // Each theme is a mono 44100 Hz clip: 90 seconds is 3,969,000 samples and 75 seconds is
        // 3,307,500. No sample data is written here.
        music.AddComponent<MusicBox>().clips = new[] { Clip("Theme0", 90), Clip("Theme1", 75) };

        Add<SDKManager>("SDKManager", root);
        GameObject services = Obj("Services", root);
        services.AddComponent<GOAD>();
        services.AddComponent<GOIAP>();
        services.AddComponent<GOFA>();
        services.AddComponent<GOFB>();

        // Prefabs.
        Bullet bullet = Body<Bullet>("Bullet", 0.1f);
        Grenade grenade = Body<Grenade>("Grenade", 0.2f);
        Set(grenade, "bounceCount", 2);
        // The explosion is a child of the grenade template, so every clone carries its own.
        Set(grenade, "explode", Add<Explosion>("Explosion", grenade.transform));
        BombCrate crate = Body<BombCrate>("BombCrate", 0.5f);
        Set(crate, "explode", Add<Explosion>("Explosion", crate.transform));
        // The field takes the crate's GameObject, not its BombCrate component.
        game.explodingBox = crate.gameObject;
        // Arguments run id, name, attack type, damage, cooldown, recoil, base ammo, ammo per
        // upgrade, coin price, upgrade price and in-app string. For example, the Shotgun deals 12
        // damage, waits 0.9 s, starts with 12 ammo and gains 3 per upgrade, and costs 600 coins.
        // Ids run 0 to 4 in array order.
        game.weaponPool = new[]
        {
            Weapon(0, "Pistol", Weapon_Attack_Type.Single, 20, 0.4f, 60, 30, 5, 300, 150, "0", bullet, grenade),
            Weapon(1, "Shotgun", Weapon_Attack_Type.Multiple, 12, 0.9f, 150, 12, 3, 600, 250, "0", bullet, grenade),
            Weapon(2, "Rifle", Weapon_Attack_Type.Burst, 15, 0.6f, 90, 45, 9, 900, 300, "0", bullet, grenade),
            Weapon(3, "Grenade Launcher", Weapon_Attack_Type.Grenade, 60, 1.2f, 200, 6, 2, 1200, 400, "0", bullet, grenade),
            Weapon(4, "Bouncer", Weapon_Attack_Type.Bounce, 25, 0.5f, 80, 20, 4, 0, 300, "2", bullet, grenade),
        };
        // Map 1 gets the laser and map 2 the turret below, each placed on that map's stage so it
        // moves with the stage.
        game.mapPrefabs = new[] { Map(0, 0), Map(1, 2), Map(2, 0) };
        Laser laser = Add<Laser>("Laser", game.mapPrefabs[1].tweener.transform);
        laser.transform.localPosition = new Vector3(0, 9, -12);
        laser.laserbeam = Add<LineRenderer>("Beam", laser.transform);
        // Two points give the beam one straight segment.
        laser.laserbeam.positionCount = 2;
        laser.maxLaserDistance = 20;
        laser.startRaycastPoint = Obj("Start", laser.transform).transform;
        // A 90-degree yaw turns this point's local z axis onto the laser's x axis.
        laser.startRaycastPoint.localEulerAngles = new Vector3(0, 90, 0);
        LaserTurret turret = Add<LaserTurret>("LaserTurret", game.mapPrefabs[2].tweener.transform);
        turret.transform.localPosition = new Vector3(0, 12, 10);
        turret.laserbeam = Add<LineRenderer>("Beam", turret.transform);
        turret.laserbeam.positionCount = 2;
        turret.maxLaserDistance = 20;
        // The turret's start point is one unit below it, at stage height 11.
        turret.startRaycastPoint = At(Obj("Start", turret.transform), 0, -1, 0);
        game.playerPrefab = Stickman();
        // The damage label is a template under the inactive holder; ShowDamage receives it as its
        // sample label further down.
        UILabel damageLabel = Add<UILabel>("lbDamage", prefabs);
        damageLabel.gameObject.AddComponent<TweenPosition>();
        damageLabel.gameObject.AddComponent<TweenRotation>();
        damageLabel.gameObject.AddComponent<TweenAlpha>();

        Storage storage = Add<Storage>("Storage", root);
        // The list is a new container over the same Weapon components, so the objects are shared,
        // but adding to or removing from one collection leaves the other unchanged.
        storage.weapons = new List<Weapon>(game.weaponPool);
        // Each adventure lists eight ids, as many as the LevelItems built for each AdventureItem
        // below. The second adventure has a star requirement of 10.
        storage.adventures = new List<AdventureData>
        {
            new AdventureData { requiredStars = 0, connectedPrefabID = new[] { 0, 1, 2, 0, 1, 2, 0, 1 } },
            new AdventureData { requiredStars = 10, connectedPrefabID = new[] { 2, 1, 0, 2, 1, 0, 2, 1 } },
        };
        // The power-ups are in the same order as the Heal, Immortal and Freeze buttons of the
        // in-game UI.
        storage.powerUps = new List<PowerUp>
        {
            new PowerUp { type = PowerUpType.Heal, itemName = "Heal", price = 100, desc = "Fills your health", sprName = "heal" },
            new PowerUp { type = PowerUpType.Immortal, itemName = "Shield", price = 150, desc = "No damage for 5 seconds", sprName = "immortal" },
            new PowerUp { type = PowerUpType.Freeze, itemName = "Freeze", price = 200, desc = "Freezes the enemies for 4 seconds", sprName = "freeze" },
        };

        // Menu.
        Transform ui = Obj("UI", root).transform;
        MenuUI menu = Add<MenuUI>("MenuUI", ui);
        // Panel gives the UI an inactive ShowPanel child and returns it, so the menu buttons start
        // hidden.
        GameObject menuPanel = Panel(menu);
        menu.game = game;
        game.menuUI = menu;
        // Rows 0 to 5 place the buttons at y = 200, 120, 40, -40, -120 and -200.
        game.buttonAdventure = Button("ButtonAdventure", menuPanel, 0);
        game.buttonEndless = Button("ButtonEndless", menuPanel, 1);
        game.buttonShop = Button("ButtonShop", menuPanel, 2);
        game.buttonDailyMisson = Button("ButtonDailyMission", menuPanel, 3);
        game.settingButton = Button("ButtonSettings", menuPanel, 4);
        game.exitTween = Button("ButtonExit", menuPanel, 5);
        // The quit popup sits over the whole UI: the back key asks in play too.
        menu.confirmExit = Obj("confirmExit", ui);
        menu.confirmExit.SetActive(false);
        // The popup starts hidden, and its scale tween is the one the menu holds.
        menu.exitTweener = menu.confirmExit.AddComponent<TweenScale>();

        ShopCoinUI coinShop = Add<ShopCoinUI>("ShopCoinUI", ui);
        GameObject coinPanel = Panel(coinShop);
        game.shopcoin = coinShop;
        // The coin counter hangs from the UI root rather than from the coin panel, so hiding the
        // panel does not hide it.
        coinShop.coinTopRight = Obj("CoinTopRight", ui);
        game.coinTween = coinShop.coinTopRight.AddComponent<TweenPosition>();
        coinShop.lbCoin = Add<UILabel>("lbCoin", coinShop.coinTopRight.transform);
        coinShop.data = new[]
        {
            new InappCoinData { coin = 1000, price = "0.99", sku = "coins_1000" },
            new InappCoinData { coin = 5000, price = "3.99", sku = "coins_5000" },
            new InappCoinData { coin = 12000, price = "7.99", sku = "coins_12000" },
        };
        // One slot is made for each of the three coin packs above.
        coinShop.prefabs = new ShopCoinPrefab[3];
        for (int i = 0; i < 3; i++)
            coinShop.prefabs[i] = Add<ShopCoinPrefab>("ShopCoinPrefab" + i, coinPanel.transform);

        ShopItemUI shop = Add<ShopItemUI>("ShopItemUI", ui);
        GameObject shopPanel = Panel(shop);
        menu.shopItem = shop;
        menu.shopCoin = coinShop;
        shop.shopItemPrefab = Add<ShopItemPrefab>("ShopItemPrefab", prefabs);
        shop.grid = Add<UIGrid>("grid", Add<UIScrollView>("scrollView", shopPanel.transform).transform);
        // This reads the scroll view back through the grid's parent, which works because the grid
        // was just made as its direct child.
        shop.scrollView = shop.grid.transform.parent.GetComponent<UIScrollView>();
        shop.sprButtonPlayer = Tab("sprButtonPlayer", shopPanel, "lbPlayerTab");
        shop.sprButtonWeapons = Tab("sprButtonWeapons", shopPanel, "lbWeaponTab");
        shop.sprButtonPowerUps = Tab("sprButtonPowerUps", shopPanel, "lbPowerUpsTab");
        // GetChild(0) is the label that Tab adds as the tab's only child.
        language.lbWeaponTab = shop.sprButtonWeapons.transform.GetChild(0).GetComponent<UILabel>();
        language.lbPowerUpsTab = shop.sprButtonPowerUps.transform.GetChild(0).GetComponent<UILabel>();
        shop.groupWeapon = Obj("groupWeapon", shopPanel.transform);
        // The upgrade group sits inside the weapon group, so hiding the weapon details also hides
        // the upgrade button.
        shop.groupUpgrade = Obj("groupUpgrade", shop.groupWeapon.transform);
        shop.groupPowerUp = Obj("groupPowerUp", shopPanel.transform);
        shop.groupSpecialBundle = Obj("groupSpecialBundle", shopPanel.transform);
        shop.groupBuy = Obj("groupBuy", shopPanel.transform);
        shop.groupUse = Obj("groupUse", shopPanel.transform);
        shop.buttonCoin = Add<UISprite>("buttonCoin", shop.groupBuy.transform).gameObject;
        shop.lbCoin = Add<UILabel>("lbCoin", shop.buttonCoin.transform);
        shop.buttonInapp = Obj("buttonInapp", shop.groupBuy.transform);
        shop.lbInapp = Add<UILabel>("lbInapp", shop.buttonInapp.transform);
        shop.buttonUse = Obj("buttonUse", shop.groupUse.transform);
        shop.buttonUpgrade = Add<UISprite>("buttonUpgrade", shop.groupUpgrade.transform).gameObject;
        shop.lbUpgradePrice = Add<UILabel>("lbUpgradePrice", shop.buttonUpgrade.transform);
        shop.gridBuy = shop.groupBuy.AddComponent<UIGrid>();
        // The shop's only tween scales the whole shop panel.
        shop.tweeners = new UITweener[] { shopPanel.AddComponent<TweenScale>() };

        OptionsUI options = Add<OptionsUI>("OptionsUI", ui);
        GameObject optionsPanel = Panel(options);
        menu.options = options;
        language.options = options;
        options.allLanguages = new[] { "English", "Tiếng Việt" };
        options.tweener = optionsPanel.AddComponent<TweenScale>();
        // Both fields point to the same array, so a change to an element through one is seen
        // through the other.
        Localization.knownLanguages = options.allLanguages;
        GameObject popup = Obj("LanguagePopup", optionsPanel.transform);
        // The popup list and LanguageSelection share one object.
        popup.AddComponent<UIPopupList>();
        popup.AddComponent<LanguageSelection>();

        DailyMissionUI missions = Add<DailyMissionUI>("DailyMissionUI", ui);
        GameObject missionsPanel = Panel(missions);
        menu.achievements = missions;
        missions.prefabs = new DailyMissionPrefab[3];
        for (int i = 0; i < 3; i++)
            missions.prefabs[i] = Add<DailyMissionPrefab>("Mission" + i, missionsPanel.transform);

        AdventureUI adventure = Add<AdventureUI>("AdventureUI", ui);
        GameObject adventurePanel = Panel(adventure);
        game.adventureUI = adventure;
        // Two adventure entries match the two AdventureData in Storage. Each gets eight levels
        // named from Level1 to Level8, because the name uses l + 1.
        adventure.items = new AdventureItem[2];
        for (int a = 0; a < 2; a++)
        {
            AdventureItem item = adventure.items[a] = Add<AdventureItem>("Adventure" + a, adventurePanel.transform);
            item.items = new LevelItem[8];
            for (int l = 0; l < 8; l++)
                item.items[l] = Add<LevelItem>("Level" + (l + 1), item.transform);
        }

        // In-game UI.
        IngameUI ingame = Add<IngameUI>("IngameUI", ui);
        GameObject ingamePanel = Panel(ingame);
        ingame.game = game;
        game.ingameUI = ingame;
        // The how-to-play and weapon-select panels are children of the pregame panel, so hiding it
        // hides both.
        ingame.panelPregame = Obj("panelPregame", ingamePanel.transform);
        ingame.panelHowToPlay = Obj("panelHowToPlay", ingame.panelPregame.transform);
        ingame.howtoplayTweener = ingame.panelHowToPlay.AddComponent<TweenScale>();
        ingame.center = Add<UICenterOnChild>("center", ingame.panelHowToPlay.transform);
        // All three guide pages sit under the centering object.
        ingame.guideObjects = new[] { Obj("Guide1", ingame.center.transform).transform, Obj("Guide2", ingame.center.transform).transform, Obj("Guide3", ingame.center.transform).transform };
        ingame.panelSelectWeapon = Obj("panelSelectWeapon", ingame.panelPregame.transform);
        ingame.selectWeaponTweener = ingame.panelSelectWeapon.AddComponent<TweenScale>();
        ingame.scrView = Add<UIScrollView>("scrView", ingame.panelSelectWeapon.transform);
        ingame.grid = Add<UIGrid>("grid", ingame.scrView.transform);
        // The weapon row is a template under the prefab holder; its level label sits inside a
        // levelGroup child.
        ingame.selectWeaponPrefab = Add<SelectWeaponPrefab>("SelectWeaponPrefab", prefabs);
        ingame.selectWeaponPrefab.lbLevel = Add<UILabel>("lbLevel", Obj("levelGroup", ingame.selectWeaponPrefab.transform).transform);
        ingame.panelInplay = Obj("panelInplay", ingamePanel.transform);
        ingame.panelPostGame = Obj("panelPostGame", ingamePanel.transform);
        ingame.tweenItems = new UITweener[] { ingame.panelPostGame.AddComponent<TweenScale>() };
        ingame.panelAdventure = Obj("panelAdventure", ingame.panelPostGame.transform);
        ingame.panelEndless = Obj("panelEndless", ingame.panelPostGame.transform);
        // One double-coin button goes in the endless results and one in the adventure results.
        ingame.x2CoinButton = Obj("x2CoinButton", ingame.panelEndless.transform);
        ingame.x2CoinButtonA = Obj("x2CoinButtonA", ingame.panelAdventure.transform);
        ingame.buttonNextLevelA = Obj("buttonNextLevelA", ingame.panelAdventure.transform);
        ingame.pausePanel = Obj("pausePanel", ingamePanel.transform);
        // The pause panel starts hidden. The Game, not the in-game UI, holds its scale tween.
        ingame.pausePanel.SetActive(false);
        game.pauseTweener = ingame.pausePanel.AddComponent<TweenScale>();
        ingame.lbTime = Add<UILabel>("lbTime", ingamePanel.transform);
        ingame.lbTime.gameObject.AddComponent<TweenAlpha>();
        ingame.lbTime.gameObject.AddComponent<TweenScale>();
        // There are four bars and four name labels, one per player colour; index i of each belongs
        // together.
        ingame.sprHealthBar = new UISprite[4];
        ingame.lbName = new UILabel[4];
        for (int i = 0; i < 4; i++)
        {
            ingame.sprHealthBar[i] = Add<UISprite>("sprHealthBar" + i, ingame.panelInplay.transform);
            ingame.lbName[i] = Add<UILabel>("lbName" + i, ingame.panelInplay.transform);
        }

        Controller controller = Add<Controller>("Controller", ingamePanel.transform);
        game.playerController = controller;
        // The joystick is made with a RectTransform, and SetParent with false keeps its local
        // values instead of its world position.
        GameObject joystick = new GameObject("Joystick", typeof(RectTransform));
        joystick.transform.SetParent(ingame.panelInplay.transform, false);
        controller.joystick = joystick.AddComponent<GameJoystick>();
        controller.joystick.radius = 100;
        game.joystickObject = joystick;
        controller.buttonsGroup = Obj("buttonsGroup", ingame.panelInplay.transform);
        ingame.gridPowerUps = Add<UIGrid>("gridPowerUps", controller.buttonsGroup.transform);
        ingame.lbPowerUpCount = new UILabel[3];
        // All three count labels have the same name and differ only by their button parent, so the
        // array order, matching the power-up list, is what tells them apart.
        string[] powerUpButtons = { "ButtonHeal", "ButtonImmortal", "ButtonFreeze" };
        for (int i = 0; i < 3; i++)
            ingame.lbPowerUpCount[i] = Add<UILabel>("lbPowerUpCount", Obj(powerUpButtons[i], ingame.gridPowerUps.transform).transform);

        BackpackUI backpack = Add<BackpackUI>("BackpackUI", ingame.panelInplay.transform);
        game.backpackUI = backpack;
        backpack.game = game;
        backpack.backPackGroup = Obj("backPackGroup", backpack.transform);
        backpack.backpackGrid = Add<UIGrid>("backpackGrid", backpack.backPackGroup.transform);
        // There is one backpack slot per pool weapon, five here, each given that weapon's id and a
        // link back to the backpack.
        backpack.listItems = new BackPackItemPrefab[game.weaponPool.Length];
        for (int i = 0; i < game.weaponPool.Length; i++)
        {
            BackPackItemPrefab item = backpack.listItems[i] = Add<BackPackItemPrefab>("BackPackItem" + i, backpack.backpackGrid.transform);
            item.id = game.weaponPool[i].id;
            item.backpack = backpack;
        }

        WatchVideoContinue watch = Add<WatchVideoContinue>("WatchVideoContinue", ingamePanel.transform);
        watch.panel = Obj("panel", watch.transform);
        watch.panel.AddComponent<TweenScale>();
        // The continue panel starts hidden; its bar, countdown label and no-thanks button are all
        // inside it.
        watch.panel.SetActive(false);
        Set(watch, "sprBar", Add<UISprite>("sprBar", watch.panel.transform));
        Set(watch, "lbTimeCount", Add<UILabel>("lbTimeCount", watch.panel.transform));
        watch.nothanksbutton = Obj("nothanksbutton", watch.panel.transform);

        ShowDamage damage = Add<ShowDamage>("DamageDisplay", ui);
        game.damageDisplay = damage;
        Set(damage, "sampleLabel", damageLabel);
        Set(damage, "moveAmount", new Vector2(40, 80));
        Set(damage, "rotateMin", -20f);
        Set(damage, "rotateMax", 20f);
        Set(damage, "duration", 1f);
        Set(damage, "gameMainCamera", camera);

        MenuVisualEffectController visual = Add<MenuVisualEffectController>("VisualEffect", root);
        game.visualEffect = visual;
        visual.game = game;
        visual.visualObject = Obj("Demo", visual.transform);
        visual.playerColors = game.playerColors;
        // These are the five top-level panels: shop, coins, options, missions and adventure. The
        // menu and in-game panels are not among them.
        visual.topPanel = new[] { shopPanel, coinPanel, optionsPanel, missionsPanel, adventurePanel };
        // Fill runs over the finished tree before the health bar is stripped and before any demo
        // clone is made.
        Fill(scene);
        // A fighter's health bar is the in-game UI's, handed over when it spawns.
        CharacterHealth prefabHealth = game.playerPrefab.GetComponent<CharacterHealth>();
        // DestroyImmediate removes the bar at once, so the clones made next do not copy it; a
        // deferred Destroy would leave it in them. Clearing the field avoids holding a destroyed
        // object.
        UnityEngine.Object.DestroyImmediate(prefabHealth.sprHealthBar.gameObject);
        prefabHealth.sprHealthBar = null;
        CharacterInformation[] demoPlayers = new CharacterInformation[3];
        for (int i = 0; i < 3; i++)
        {
            // The three demo fighters are cloned under the Demo object at y = 1 and z = -4, 0 and
            // 4.
            demoPlayers[i] = UnityEngine.Object.Instantiate(game.playerPrefab, visual.visualObject.transform);
            demoPlayers[i].transform.position = new Vector3(0, 1, -4 + 4 * i);
            // These flags are set on the clones after cloning, so the template keeps its defaults
            // for real fighters.
            demoPlayers[i].isDemo = true;
            demoPlayers[i].menuVisual = visual;
        }
        Set(visual, "demoPlayers", demoPlayers);
        // The demo stage is a clone of map 0.
        Set(visual, "demoMap", UnityEngine.Object.Instantiate(game.mapPrefabs[0], visual.visualObject.transform));

        // Each text and panel of the language and in-game UIs goes where it shows.
        Move(language, game.buttonAdventure.gameObject, "lbAdventure");
        Move(language, game.buttonEndless.gameObject, "lbEndless");
        Move(language, game.buttonShop.gameObject, "lbShop");
        Move(language, game.buttonDailyMisson.gameObject, "lbDailyMission");
        Move(language, menu.confirmExit, "lbReallyWantToQuit lbKeepPlay lbQuit");
        Move(language, optionsPanel, "lbOptionTitle");
        Move(language, missionsPanel, "lbDailyMissionTitle lbDailyRewardTitle lbClaim");
        Move(language, shopPanel, "lbShopTitle lbNeedMoreCoin lbYouHave");
        Move(language, shop.groupWeapon, "lbLevel lbDamage lbRateOfFire lbRecoil lbAmmo");
        Move(language, shop.groupUpgrade, "lbYouCanUpGrade lbUpgrade");
        Move(language, coinPanel, "lbShopCoinTitle");
        Move(language, adventurePanel, "lbAdventureTitle");
        Move(language, ingame.panelInplay, "controlLeft controlRight");
        Move(language, backpack.backPackGroup, "lbBtnBackPack");
        Move(language, watch.panel, "lbAskContinue lbWatchVideo");
        Move(language, watch.nothanksbutton, "lbNoThanks");
        Move(language, ingame.panelHowToPlay, "lbHowToPlayTitle lbContinue lbMoveAndAim lbHoldAttack lbTapJump lbWinround lbBuyPowerUps");
        Move(language, ingame.panelSelectWeapon, "lbSelectWeapon lbStart lbSelectWeaponToEquip");
        Move(language, ingame.pausePanel, "lbPausedTitle");
        Move(language, ingame.panelPostGame, "lbLikethisgame lbRateus lbButtonRate lbGameCompleted lbNeedHelp lbHelpDesc lbToShop");
        Move(language, ingame.panelEndless, "lbKills lbHeadshots lbWaves lbScores lbCoin lbx2Coins");
        Move(language, ingame.panelAdventure, "lbKillA lbTimeA lbCoinA lbX2A");
        Move(ingame, ingame.panelInplay, "lbWaveName lbMapName");
        Move(ingame, ingame.panelEndless, "lbKill lbHeadShot lbWaves lbTotalScore lbCoin");
        Move(ingame, ingame.x2CoinButton, "lbx2Coin");
        Move(ingame, ingame.x2CoinButtonA, "lbx2CoinA");
        Move(ingame, ingame.panelAdventure, "lbKillA lbTimeA lbCoinA lbWinOrLoose");
        Move(ingame, ingame.pausePanel, "sprSound sprMusic lbSound lbMusic");
        Move(shop, shop.groupWeapon, "sprDamage sprROF sprRecoil lbAmmoCount lbLevel lbUpgradeDesc");
        Move(shop, shop.groupUpgrade, "lbAddUpgrade");
        Move(shop, shop.groupPowerUp, "lbAmount lbDesc");
        Move(shop, shop.groupSpecialBundle, "lbLongDesc");

        // Tweens wait for their PlayForward.
        foreach (UITweener tween in scene.GetComponentsInChildren<UITweener>(true))
            tween.enabled = false;
        // Activating last wakes every script with its wiring complete. The prefab holder stays
        // inactive, so the templates stay asleep.
        scene.SetActive(true);
        return game;
    }

    /// <summary>
    /// Obj passes a null component type to Child, so it makes a bare object.
    /// </summary>
    static GameObject Obj(string name, Transform parent)
    {
        return Child(name, parent, null).gameObject;
    }

    /// <summary>
    /// Add asks Child for an object with component T, then reads that component back and casts it.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return (T)Child(name, parent, typeof(T)).GetComponent(typeof(T));
    }

    /// <summary>
    /// At sets the local position and returns the transform, so a call can fill an array of spawn
    /// points in place.
    /// </summary>
    static Transform At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go.transform;
    }

    static GameObject Panel(GameUI ui)
    {
        ui.ShowPanel = Obj("ShowPanel", ui.transform);
        ui.ShowPanel.SetActive(false);
        return ui.ShowPanel;
    }

    /// <summary>
    /// The button slides 600 units in from the left over 0.4 s. For row 2, for example, it goes
    /// from (-600, 40, 0) to (0, 40, 0).
    /// </summary>
    static TweenPosition Button(string name, GameObject panel, int row)
    {
        TweenPosition tween = Add<TweenPosition>(name, panel.transform);
        tween.to = new Vector3(0, 200 - row * 80, 0);
        tween.from = tween.to + new Vector3(-600, 0, 0);
        tween.duration = 0.4f;
        return tween;
    }

    static UISprite Tab(string name, GameObject panel, string label)
    {
        UISprite tab = Add<UISprite>(name, panel.transform);
        Add<UILabel>(label, tab.transform);
        return tab;
    }

    /// <summary>
    /// The path is the Languages folder beside the executable, for example Languages/en.json.
    /// File.ReadAllText throws if the file or folder is missing.
    /// </summary>
    static TextAsset Pack(string code)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Languages", code + ".json")));
    }

    /// <summary>
    /// The sample count is seconds times 44100, truncated: 0.2 s gives 8820 samples in a mono,
    /// non-streamed clip.
    /// </summary>
    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>
    /// Every body starts under the prefab holder; Part moves the stickman's parts elsewhere
    /// afterwards.
    /// </summary>
    static T Body<T>(string name, float radius) where T : Component
    {
        T script = Add<T>(name, prefabs);
        script.gameObject.AddComponent<Rigidbody>();
        script.gameObject.AddComponent<SphereCollider>().radius = radius;
        return script;
    }

    /// <summary>
    /// Each weapon gets a 0.3 sphere collider, a muzzle 0.6 forward, a flash and a sprite. Its
    /// sprite name is the lowercase name with spaces turned to underscores, so "Grenade Launcher"
    /// becomes "grenade_launcher", and its sku is "weapon_" plus the id, for example "weapon_3".
    /// Every weapon gets a multiple-shot count of 5 and a burst count of 3 whatever its type.
    /// </summary>
    static Weapon Weapon(int id, string name, Weapon_Attack_Type type, float damage, float cooldown, float recoil, int ammo, int upgradeAmmo, int price, int upgradePrice, string inapp, Bullet bullet, Grenade grenade)
    {
        Weapon weapon = Body<Weapon>(name, 0.3f);
        weapon.id = id;
        weapon.itemName = name;
        weapon.sprName = name.ToLower().Replace(' ', '_');
        weapon.sku = "weapon_" + id;
        weapon.damage = damage;
        weapon.shootCooldown = cooldown;
        weapon.recoilForce = recoil;
        weapon.baseAmmo = ammo;
        weapon.upgradeAmmo = upgradeAmmo;
        weapon.priceCoin = price;
        weapon.priceUpgrade = upgradePrice;
        weapon.priceInapp = inapp;
        weapon.bulletPrefab = bullet;
        weapon.grenadePrefab = grenade;
        weapon.shootSound = Clip("Shot", 0.2f);
        Set(weapon, "attackType", type);
        Set(weapon, "multipleShotCount", 5);
        Set(weapon, "burstShotCount", 3);
        weapon.muzzleTransform = At(Obj("Muzzle", weapon.transform), 0, 0, 0.6f);
        Add<ParticleSystem>("MuzzleFlash", weapon.muzzleTransform);
        Add<SpriteRenderer>("Sprite", weapon.transform);
        return weapon;
    }

    /// <summary>
    /// The ground and walls go on the Stage child, so its tween moves them together. The four spawn
    /// points sit at z = -6, 6, -2 and 2 at height 1.
    /// </summary>
    static Map Map(int id, int background)
    {
        Map map = Add<Map>("Map" + id, prefabs);
        map.id = id;
        map.backgroundID = background;
        // The stage slides in between waves while the fighters go to the spawn points, which stay.
        map.tweener = Add<TweenPosition>("Stage", map.transform);
        map.tweener.duration = 0.8f;
        map.spawnPosition = new[] { At(Obj("Spawn0", map.transform), 0, 1, -6), At(Obj("Spawn1", map.transform), 0, 1, 6), At(Obj("Spawn2", map.transform), 0, 1, -2), At(Obj("Spawn3", map.transform), 0, 1, 2) };
        // The ground is 24 units long on z. The side walls at z = ±16, the top at y = 20 and the
        // bottom at y = -8 are tagged KillOnTouch and enclose it.
        Block("Ground", map, 0, 0, 0, new Vector3(2, 1, 24), "Untagged");
        Block("Left", map, 0, 5, -16, new Vector3(2, 40, 2), "KillOnTouch");
        Block("Right", map, 0, 5, 16, new Vector3(2, 40, 2), "KillOnTouch");
        Block("Top", map, 0, 20, 0, new Vector3(2, 2, 40), "KillOnTouch");
        Block("Bottom", map, 0, -8, 0, new Vector3(2, 2, 40), "KillOnTouch");
        return map;
    }

    static void Block(string name, Map map, float x, float y, float z, Vector3 size, string tag)
    {
        // Each box is a child of the stage tweener, not of the map root, so it moves with the
        // stage.
        BoxCollider box = Add<BoxCollider>(name, map.tweener.transform);
        box.transform.localPosition = new Vector3(x, y, z);
        box.size = size;
        box.gameObject.tag = tag;
    }

    /// <summary>
    /// The stickman: a ragdoll of parts, each with a body, a collider and a CharacterPart.
    /// </summary>
    static CharacterInformation Stickman()
    {
        CharacterInformation info = Add<CharacterInformation>("Stickman", prefabs);
        GameObject go = info.gameObject;
        CharacterHealth health = go.AddComponent<CharacterHealth>();
        CharacterFighting fighting = go.AddComponent<CharacterFighting>();
        CharacterMovement movement = go.AddComponent<CharacterMovement>();
        AIController ai = go.AddComponent<AIController>();
        CharacterStep step = go.AddComponent<CharacterStep>();
        CharacterRotation rotation = go.AddComponent<CharacterRotation>();
        go.AddComponent<CharacterParticles>();
        CharacterRenderer look = go.AddComponent<CharacterRenderer>();
        info.tweener = go.AddComponent<TweenPosition>();
        info.tweener.duration = 0.8f;

        // The parts stand on the x = 0 plane: hip at height 1, head at 1.8, legs at 0.4, elbows at
        // 1.3 and hands at 1.1, with left at negative z and right at positive z.
        Rigidbody hip = Part("Hip", info, 0, 1, 0);
        hip.gameObject.AddComponent<CharacterStayInDimension>();
        Rigidbody head = Part("Head", info, 0, 1.8f, 0);
        Set(head.GetComponent<CharacterPart>(), "isHead", true);
        Rigidbody leftLeg = Part("LeftLeg", info, 0, 0.4f, -0.2f);
        Rigidbody rightLeg = Part("RightLeg", info, 0, 0.4f, 0.2f);
        Rigidbody leftElbow = Part("LeftElbow", info, 0, 1.3f, -0.4f);
        Rigidbody leftHand = Part("LeftHand", info, 0, 1.1f, -0.6f);
        Rigidbody rightElbow = Part("RightElbow", info, 0, 1.3f, 0.4f);
        Rigidbody rightHand = Part("RightHand", info, 0, 1.1f, 0.6f);
        leftLeg.gameObject.AddComponent<PartCheckCollision>();
        rightLeg.gameObject.AddComponent<PartCheckCollision>();
        info.mainRig = hip;
        // The right hand is the holding body, and the hip is the main one.
        info.holderRig = rightHand;
        info.headTransform = head.transform;
        info.gethit = Clip("GetHit", 0.3f);
        info.jump = Clip("Jump", 0.3f);
        info.pickup = Clip("Pickup", 0.3f);
        info.swing = Clip("Swing", 0.3f);
        info.die = Clip("Die", 0.5f);

        AimHelper aim = Add<AimHelper>("Aim", hip.transform);
        aim.aimTarget = Obj("AimTarget", aim.transform).transform;
        aim.aimAccuracy = 2;
        info.aimHelper = aim;
        // Both fists share the one AimHelper made on the hip.
        fighting.punches = new[] { leftHand.gameObject.AddComponent<CharacterPunch>(), rightHand.gameObject.AddComponent<CharacterPunch>() };
        foreach (CharacterPunch punch in fighting.punches)
            punch.aimHelper = aim;

        Set(info, "characterRenderer", look);
        Set(health, "info", info);
        Set(health, "fighting", fighting);
        Set(ai, "info", info);
        Set(ai, "aimHelper", aim);
        Set(ai, "fighting", fighting);
        Set(ai, "health", health);
        Set(ai, "rotation", rotation);
        Set(ai, "movement", movement);
        Set(ai, "step", step);
        Set(ai, "punchRange", 1.2f);
        Set(ai, "gunRange", 6f);
        Set(rotation, "hip", hip);
        rotation.rotationForce = 100;
        Set(step, "leftLeg", leftLeg);
        Set(step, "rightLeg", rightLeg);
        Set(step, "leftElbow", leftElbow);
        Set(step, "leftHand", leftHand);
        Set(step, "rightElbow", rightElbow);
        Set(step, "rightHand", rightHand);
        // The knee joints are added on the leg bodies themselves.
        Set(step, "leftKnee", leftLeg.gameObject.AddComponent<CharacterJoint>());
        Set(step, "rightKnee", rightLeg.gameObject.AddComponent<CharacterJoint>());
        Set(step, "torque", 300f);
        Set(step, "force", 100f);
        Set(step, "info", info);
        Set(step, "hip", hip.transform);

        LineRenderer body = Add<LineRenderer>("Body", go.transform);
        // The body line runs through the left leg, the hip and the head, in that order.
        body.gameObject.AddComponent<PartRenderer>().transforms = new[] { leftLeg.transform, hip.transform, head.transform };
        look.lines = new[] { body };
        look.sprites = new[] { Add<SpriteRenderer>("Face", head.transform) };
        return info;
    }

    /// <summary>
    /// Body builds the part under the prefab holder; SetParent with false moves it into the
    /// stickman and keeps its local values, and the local position is then set relative to the
    /// stickman.
    /// </summary>
    static Rigidbody Part(string name, CharacterInformation info, float x, float y, float z)
    {
        Rigidbody rig = Body<CharacterPart>(name, 0.2f).GetComponent<Rigidbody>();
        rig.transform.SetParent(info.transform, false);
        rig.transform.localPosition = new Vector3(x, y, z);
        return rig;
    }
}
