/*
 * Runs the match loop for a four-character fighting game. It shows the menu, spawns the controlled
 * character and three bots with their own layers, colours and health, and loads a map. After a
 * countdown, coroutines drive timed weapon drops and occasional exploding boxes. Deaths reach
 * OnStickmanDie through CharacterHealth events: in ADVENTURE the result ends the match and feeds
 * star saving and unlocking through PersistenData, while in ENDLESS clearing the bots chains
 * coroNextWave into a new session on a map that slides in. Shared state such as players,
 * playingMap, weaponCreated and allowSpawn is reset by ClearOlds and StopAllCoroutines at each
 * menu or new game, and a player death can offer one rewarded-video revive per session.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake stores itself in the static instance, so a later Game replaces an earlier one there.
/// </summary>
public class Game : MonoBehaviour {
    
    /// <summary>
    /// ADVENTURE plays one stored level and ends through EndGame when the player is last alive or
    /// dies without a revive; ENDLESS chains waves with growing bot health.
    /// </summary>
    public enum GameplayMode { ADVENTURE, ENDLESS }

    public static Game instance;

    [Header("Prefabs")]
    public CharacterInformation playerPrefab;
    /// <summary>
    /// Searched by Map.id in SpawnMap, so array order does not matter.
    /// </summary>
    public Map[] mapPrefabs;
    /// <summary>
    /// Looked up by Weapon.id in SpawnWeapon. Random drops pick a value in 0..Length-1 and pass it
    /// as an id, so a drop appears when some entry's id equals that value, and SpawnWeapon returns
    /// null otherwise.
    /// </summary>
    public Weapon[] weaponPool;

    [Header("References")]
    [SerializeField]    GameSession gameSession;
    /// <summary>
    /// Four slots set in Awake. Index 0 is the controlled character and 1 to 3 are bots, an order
    /// that SpawnPlayers, layer setup and spawn positions all rely on.
    /// </summary>
    public CharacterInformation[] players;
    Map playingMap;
    public Controller playerController;
    public Vector3 revivePos;
    public bool AllowComputer;
    /// <summary>
    /// Handles kept so a running coroutine of the same kind can be stopped before a new one starts.
    /// </summary>
    Coroutine countCoro, endgameCoro, nextGameCoro, worldFreezeCoro, spawnWeaponCoro, SpawnExplodingBoxCoro;
    public MenuUI menuUI;
    public IngameUI ingameUI;
    public BackpackUI backpackUI;
    /// <summary>
    /// Weapons instantiated through SpawnWeapon, kept so ClearOlds and coroNextWave can destroy
    /// them.
    /// </summary>
    List<Weapon> weaponCreated;
    /// <summary>
    /// The batch from the last timed drop; entries with no owner are destroyed when the next batch
    /// falls.
    /// </summary>
    List<Weapon> previousSpawn;
    public Transform[] weaponSpawns;
    /// <summary>
    /// Seconds between timed weapon drops, passed to coroSpawnWeapon.
    /// </summary>
    public float reDropTime = 18;
    public Color[] playerColors;
    public Sprite[] bgSprites;
    public UI2DSprite mapBackground;
    public ShopCoinUI shopcoin;
    public bool inGameplay;
    /// <summary>
    /// Countdown to the next drop. AfterCount sets it to 0, so the first batch falls right after
    /// the countdown.
    /// </summary>
    float sinceSpawnWeapon;

    public MenuVisualEffectController visualEffect;
    public DailyMissionController dailyMission;
    public GameLanguguage language;

    public GameObject explodingBox;
    /// <summary>
    /// Boxes from coroSpawnExplodingBox, destroyed by ClearOlds and at the start of coroNextWave.
    /// </summary>
    List<GameObject> createdBox;
    /// <summary>
    /// Seconds until the next box. AfterCount resets it to 5, which delays the first box.
    /// </summary>
    float sinceSpawnBox = 5;
    /// <summary>
    /// Gate for weapon drops: false from StartNewGame and during a wave change, true after each
    /// countdown.
    /// </summary>
    bool allowSpawn;
    public ShowDamage damageDisplay;

    /// <summary>
    /// Counts entries whose isAlive is set. OnStickmanDie treats a count of 1 or fewer, with the
    /// controlled character alive, as the player being last standing.
    /// </summary>
    int AlivePlayers {
        get {
            int value = 0;
            foreach (var p in players) {
                if (p.isAlive) {
                    value++;
                }
            }
            return value;
        }
    }

    /// <summary>
    /// Creates the runtime lists before Start calls LoadMenu, because ClearOlds iterates them.
    /// </summary>
    private void Awake () {
        instance = this;
        gameSession = new GameSession();
        // Slots start null, which ClearOlds and OnDestroy skip.
        players = new CharacterInformation[4];
        weaponCreated = new List<Weapon>();
        previousSpawn = new List<Weapon>();
        createdBox = new List<GameObject>();
        shopcoin.ShowCoinTopRight(true);
        
    }

    private void Update () {
        // Keyboard shortcuts: H deals 1000 damage to the three bots, credited to the controlled
        // character, and O gives the controlled character the weapon for a random id with forced
        // pickup. Both index players directly, so a match must have spawned.
        if (Input.GetKeyDown(KeyCode.H)) {
            players[1].GetComponent<CharacterHealth>().TakeDamage(1000, playerController.info, false);
            players[2].GetComponent<CharacterHealth>().TakeDamage(1000, playerController.info, false);
            players[3].GetComponent<CharacterHealth>().TakeDamage(1000, playerController.info, false);
        }
        if (Input.GetKeyDown(KeyCode.O)) {
            SpawnWeapon(UnityEngine.Random.Range(0, weaponPool.Length), playerController.info, Vector3.zero, true);
        }
    }

    private void Start () {
        // Caps the frame rate at 60, then opens the menu with the delayed button animation.
        Application.targetFrameRate = 60;
        LoadMenu(true);
    }

    /// <summary>
    /// Unsubscribes the death handler that SpawnPlayers attached to each character still present at
    /// teardown.
    /// </summary>
    private void OnDestroy () {
        if (players == null) return;
        foreach (var st in players) {
            if (st != null) {
                CharacterHealth ch = st.GetComponent<CharacterHealth>();
                ch.OnStickmanDie -= OnStickmanDie;
            }
        }
    }
    public GameplayMode playingMode = GameplayMode.ADVENTURE;

    /// <summary>
    /// Adventure index into Storage.instance.adventures and level index into its connectedPrefabID.
    /// LoadGameplay sets them and NextLevel advances them.
    /// </summary>
    int adventureID;
    int levelID;
    public bool isWinAdventureMode;
    /// <summary>
    /// Time.time stamps taken after the countdown and in EndGame; their difference is the adventure
    /// play time.
    /// </summary>
    public float timeStartAdventure;
    public float timeEndAdventure;
    public AdventureUI adventureUI;
    /// <summary>
    /// Switches from the menu to a match. The ids are stored before StartNewGame because it reads
    /// them to pick the map and bot health.
    /// </summary>
    public void LoadGameplay (GameplayMode mode, int adventureID, int levelID) {
        adventureUI.Hide();

        this.adventureID = adventureID;
        this.levelID = levelID;

        playingMode = mode;

        visualEffect.Hide();

        menuUI.Hide();
        ingameUI.Show();
        StartNewGame();
    }

    public TweenPosition buttonAdventure, buttonEndless, buttonShop, buttonDailyMisson, settingButton, coinTween, exitTween;

    /// <summary>
    /// Returns to the menu with bgSprites[1] as backdrop. It stops every coroutine and destroys the
    /// last match's characters, weapons, boxes and map.
    /// </summary>
    public void LoadMenu (bool start) {
        mapBackground.sprite2D = bgSprites[1];
        adventureUI.Hide();
        inGameplay = false;
        shopcoin.ShowCoinTopRight(true);
        StopAllCoroutines();
        ClearOlds();

        menuUI.Show();
        ingameUI.Hide();
        visualEffect.Show(start);
        // Runs CheckMissions on the daily mission controller after 0.1 seconds.
        dailyMission.Invoke("CheckMissions", 0.1f);
        // On first launch the button animation waits 0.5 seconds; coming back from a match plays
        // it at once.
        if (start) {
            Invoke("ShowMenuButtons", 0.5f);
        }
        else {
            ShowMenuButtons();
        }
    }

    /// <summary>
    /// Each tween is rewound before playing, so the buttons slide in from their start position
    /// every time the menu opens.
    /// </summary>
    public void ShowMenuButtons () {
        buttonAdventure.ResetToBeginning();
        buttonEndless.ResetToBeginning();
        buttonShop.ResetToBeginning();
        buttonDailyMisson.ResetToBeginning();
        settingButton.ResetToBeginning();
        coinTween.ResetToBeginning();
        exitTween.ResetToBeginning();

        buttonAdventure.PlayForward();
        buttonEndless.PlayForward();
        buttonShop.PlayForward();
        buttonDailyMisson.PlayForward();
        settingButton.PlayForward();
        coinTween.PlayForward();
        exitTween.PlayForward();
    }

    /// <summary>
    /// True if this adventure has a later level or a later adventure exists. With 3 adventures of 5
    /// levels, adventureID 2 and levelID 4 fail both tests and give false.
    /// </summary>
    public bool CanHaveNextLevel () {
        bool canHaveNextadventure = adventureID < Storage.instance.adventures.Count - 1;
        bool canHavenextLevel = levelID < Storage.instance.adventures[adventureID].connectedPrefabID.Length - 1;
        return canHaveNextadventure || canHavenextLevel;
    }

    /// <summary>
    /// Reads the saved stars of the level that NextLevel would move to; a value above -1 counts as
    /// unlocked. At the end of an adventure it checks level 0 of the next one, and past the last
    /// adventure it returns false.
    /// </summary>
    public bool IsNextLevelUnlocked () {
        int nextLevelID = levelID + 1;
        int nextAdventureID = adventureID;

        if (nextLevelID < Storage.instance.adventures[adventureID].connectedPrefabID.Length) {
            return PersistenData.GetAdventureStars(nextAdventureID)[nextLevelID] > -1;
        }
        else if (nextAdventureID >= Storage.instance.adventures.Count - 1) {
            return false;
        }
        else {
            nextLevelID = 0;
            nextAdventureID++;
            return PersistenData.GetAdventureStars(nextAdventureID)[nextLevelID] > -1;
        }
    }

    /// <summary>
    /// Saves the earned stars, then unlocks the next level by writing 0 stars for it. Inside an
    /// adventure the next level unlocks at once. Crossing into a new adventure needs the star total
    /// to reach that adventure's requiredStars, and after the last level of the last adventure
    /// nothing unlocks.
    /// </summary>
    public void SetStarAndUnlockNext (int star) {
        PersistenData.SetLevelStar(adventureID, levelID, star);
        int nextLevelID = levelID + 1;
        int nextAdventureID = adventureID;

        if (nextLevelID >= Storage.instance.adventures[adventureID].connectedPrefabID.Length) {
            if (nextAdventureID >= Storage.instance.adventures.Count - 1) {
                return;
            }

            // Sums stars over every adventure, including the ones just saved. For example, 12 and
            // 9 give 21, which meets a requirement of 20 and unlocks.
            int allstar = 0;
            for (int i = 0; i < Storage.instance.adventures.Count; i++) {
                allstar += PersistenData.GetAdventureStarCount(i);
            }

            nextLevelID = 0;
            nextAdventureID++;

            Debug.Log("all: " + allstar);
            Debug.Log("req: " + Storage.instance.adventures[nextAdventureID].requiredStars);
            if (allstar >= Storage.instance.adventures[nextAdventureID].requiredStars) {
                Debug.Log("unlock!");
                PersistenData.SetLevelStar(nextAdventureID, nextLevelID, 0);
            }
            else {
                Debug.Log("notunlocknow!");
            }
        }
        else {
            PersistenData.SetLevelStar(nextAdventureID, nextLevelID, 0);
        }
    }

    /// <summary>
    /// After the last level of an adventure, levelID wraps to level 0 of the next adventure. On the
    /// last adventure it returns after the increment and leaves adventureID unchanged.
    /// </summary>
    public void NextLevel () {
        levelID++;
        if (levelID >= Storage.instance.adventures[adventureID].connectedPrefabID.Length) {
            if (adventureID >= Storage.instance.adventures.Count - 1) {
                return;
            }
            levelID = 0;
            adventureID++;
        }
    }

    /// <summary>
    /// Drops an exploding box every delayTime seconds at height 6 over a random integer z from -10
    /// to 9. The countdown falls once per physics step, and the loop runs until the coroutine is
    /// stopped.
    /// </summary>
    private IEnumerator coroSpawnExplodingBox (float delayTime) {
        while (true) {
            if (sinceSpawnBox <= 0) {
                sinceSpawnBox = delayTime;
                GameObject newBox = Instantiate(explodingBox, new Vector3(0, 6, Random.Range(-10, 10)), Quaternion.identity);
                createdBox.Add(newBox);
            }
            sinceSpawnBox -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Destroys what the last match created. Null and already-destroyed entries are skipped, so it
    /// also runs before anything has spawned, as on the first LoadMenu.
    /// </summary>
    private void ClearOlds () {
        foreach (var c in players) {
            if (c != null && c.gameObject != null) {
                Destroy(c.gameObject);
            }
        }

        foreach (var o in weaponCreated) {
            if (o != null && o.gameObject != null) {
                Destroy(o.gameObject);
            }
        }
        weaponCreated.Clear();

        foreach (var o in createdBox) {
            if (o != null) {
                Destroy(o);
            }
        }
        createdBox.Clear();

        if (playingMap != null && playingMap.gameObject != null) {
            Destroy(playingMap.gameObject);
        }
    }

    /// <summary>
    /// Builds a match from scratch, and the order matters. Old objects are cleared and coroutines
    /// stopped before new players spawn. The session is reset before the adventure map id overrides
    /// it. CreateSession must create playingMap before spawn positions are read.
    /// </summary>
    public void StartNewGame () {
        inGameplay = true;
        isWinAdventureMode = false;
        // The backpack lists the ids of pool weapons whose PrefKey is recorded as owned.
        List<int> weaponIDs = new List<int>();
        foreach (Weapon w in weaponPool) {
            if (PersistenData.checkHasItem(w.PrefKey)) {
                weaponIDs.Add(w.id);
            }
        }
        backpackUI.InitBackPack(weaponIDs);

        playerController.gameObject.SetActive(true);

        shopcoin.ShowCoinTopRight(false);

        ClearOlds();
        StopAllCoroutines();
        ingameUI.ShowPreGame();
        SpawnPlayers();
        gameSession.ResetSessionData(mapPrefabs);
        if (playingMode == GameplayMode.ADVENTURE) {
            // Adventure levels use the map prefab id stored for this level, replacing whatever
            // ResetSessionData chose.
            gameSession.currentMapID = Storage.instance.adventures[adventureID].connectedPrefabID[levelID];
        }

        CreateSession();

        // Each character moves to its own spawn point, so the map needs at least four spawn
        // positions.
        players[0].tweener.transform.position = playingMap.spawnPosition[0].position;
        players[1].tweener.transform.position = playingMap.spawnPosition[1].position;
        players[2].tweener.transform.position = playingMap.spawnPosition[2].position;
        players[3].tweener.transform.position = playingMap.spawnPosition[3].position;

        Debug.LogError("pos   " + playingMap.spawnPosition[0].position);
        // Later revives use the controlled character's spawn point.
        revivePos = playingMap.spawnPosition[0].position;

        ingameUI.ShowPowerUpCount();

        // The drop loop starts now, but allowSpawn stays false until AfterCount, so nothing drops
        // during the pre-game screen.
        spawnWeaponCoro = StartCoroutine(coroSpawnWeapon(reDropTime));
        allowSpawn = false;
    }

    /// <summary>
    /// Fills all four slots with new characters. Each slot index sets that character's death event,
    /// health bar, localized name and colour.
    /// </summary>
    private void SpawnPlayers () {
        for (int i = 0; i < players.Length; i++) {
            players[i] = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            CharacterHealth ch = players[i].GetComponent<CharacterHealth>();
            ch.OnStickmanDie += OnStickmanDie;
            players[i].GetComponent<CharacterHealth>().sprHealthBar = ingameUI.sprHealthBar[i];
            string name = string.Empty;
            if (i == 0) {
                name = language.UsingPack["youhere"].Value;
            }
            else {
                // Bots use the localized enemy label plus a 1-based number, so slot index 2 is
                // shown as 3.
                name = language.UsingPack["enemyhere"].Value + " " + (i + 1);
            }
            players[i].name = name;
            ingameUI.lbName[i].text = name;
            players[i].SetColor(playerColors[i]);
            // The health bar uses the player colour at alpha 160/255.
            ingameUI.sprHealthBar[i].color = new Color(playerColors[i].r, playerColors[i].g, playerColors[i].b, 160f / 255f);
            ingameUI.lbName[i].color = playerColors[i];
        }
        // Each character gets its own layer, 9 to 12, applied to its whole hierarchy.
        SetCharacterLayer(players[0].gameObject, 9);
        SetCharacterLayer(players[1].gameObject, 10);
        SetCharacterLayer(players[2].gameObject, 11);
        SetCharacterLayer(players[3].gameObject, 12);

        // Slot 0 goes to the player controller with its AI off. Bots run AI only when
        // AllowComputer is set, and each receives the whole players array as enemies.
        playerController.SetControl(players[0], this);
        players[0].GetComponent<AIController>().enabled = false;

        players[1].GetComponent<AIController>().enabled = AllowComputer;
        players[1].GetComponent<AIController>().RegisterEnemies(players);
        players[2].GetComponent<AIController>().enabled = AllowComputer;
        players[2].GetComponent<AIController>().RegisterEnemies(players);
        players[3].GetComponent<AIController>().enabled = AllowComputer;
        players[3].GetComponent<AIController>().RegisterEnemies(players);

        // The controlled character gets a 0.75 damage multiplier.
        players[0].GetComponent<CharacterHealth>().damageReduceMultiplier = .75f;

        // In ENDLESS the player has 240 max health and the bots 150. In ADVENTURE the player has
        // 175 and the bots 100 plus 7 per adventure index, so adventure 3 gives 121.
        if (playingMode == GameplayMode.ENDLESS) {
            players[0].GetComponent<CharacterHealth>().SetMaxHealth(240);
            players[1].GetComponent<CharacterHealth>().SetMaxHealth(150);
            players[2].GetComponent<CharacterHealth>().SetMaxHealth(150);
            players[3].GetComponent<CharacterHealth>().SetMaxHealth(150);
        }
        else if (playingMode == GameplayMode.ADVENTURE) {
            players[0].GetComponent<CharacterHealth>().SetMaxHealth(175);
            players[1].GetComponent<CharacterHealth>().SetMaxHealth(100 + adventureID * 7);
            players[2].GetComponent<CharacterHealth>().SetMaxHealth(100 + adventureID * 7);
            players[3].GetComponent<CharacterHealth>().SetMaxHealth(100 + adventureID * 7);
        }
    }

    /// <summary>
    /// Sets the layer on the object and, recursively, on every descendant. The LayerMask converts
    /// to its int value on assignment.
    /// </summary>
    public void SetCharacterLayer (GameObject targetObject, LayerMask layerMask) {
        targetObject.layer = layerMask;
        if (targetObject.transform.childCount > 0) {
            for (int i = 0; i < targetObject.transform.childCount; i++) {
                SetCharacterLayer(targetObject.transform.GetChild(i).gameObject, layerMask);
            }
        }
    }

    /// <summary>
    /// Instantiates the first pool weapon with a matching id, turned 90 degrees about Y. With a
    /// holder, the weapon goes straight to that character's CharacterFighting; without one, it gets
    /// a large spin about X as a loose drop. Either way it is recorded in weaponCreated, and null
    /// is returned when no id matches.
    /// </summary>
    public Weapon SpawnWeapon (int weaponID, CharacterInformation holder, Vector3 position, bool forcePick) {
        foreach (var w in weaponPool) {
            if (w.id == weaponID) {
                Weapon newWeapon = Instantiate(w, position, Quaternion.Euler(0, 90, 0));
                if (holder != null) {
                    holder.GetComponent<CharacterFighting>().PickupWeapon(newWeapon, forcePick);
                }
                else {
                    newWeapon.body.AddTorque(Vector3.right * 1000000, ForceMode.VelocityChange);
                }
                weaponCreated.Add(newWeapon);
                return newWeapon;
            }
        }
        return null;
    }

    /// <summary>
    /// Readies a session: respawns all four, resets the bot AI delays, labels the wave, shows the
    /// controls and builds the map.
    /// </summary>
    private void CreateSession () {
        if (playingMode == GameplayMode.ADVENTURE) {
            players[0].GetComponent<CharacterHealth>().Respawn(-1);
            players[1].GetComponent<CharacterHealth>().Respawn(-1);
            players[2].GetComponent<CharacterHealth>().Respawn(-1);
            players[3].GetComponent<CharacterHealth>().Respawn(-1);
        }
        else if (playingMode == GameplayMode.ENDLESS) {
            //set bot level
            int sessionID = gameSession.sessionCount;
            // ENDLESS bots gain 11 health per completed session, capped at 100. Session 5 gives
            // Respawn(205), and session 10 or later gives 250.
            float healthAdd = Mathf.Clamp(sessionID * 11, 0, 100);

            players[0].GetComponent<CharacterHealth>().Respawn(-1);
            players[1].GetComponent<CharacterHealth>().Respawn(150 + (healthAdd));
            players[2].GetComponent<CharacterHealth>().Respawn(150 + (healthAdd));
            players[3].GetComponent<CharacterHealth>().Respawn(150 + (healthAdd));
        }
        players[1].GetComponent<AIController>().ResetDelay();
        players[2].GetComponent<AIController>().ResetDelay();
        players[3].GetComponent<AIController>().ResetDelay();

        if (playingMode == GameplayMode.ADVENTURE) {
            // The label reads the adventure name, a dash, then the level label with the 1-based
            // level number.
            string loc1 = language.UsingPack["adventure" + adventureID].Value;
            string loc2 = language.UsingPack["level"].Value + " " + (levelID + 1);
            ingameUI.lbWaveName.text = loc1 + "-" + loc2;
        }
        else if (playingMode == GameplayMode.ENDLESS) {
            // ENDLESS shows the 1-based wave number, sessionCount + 1.
            ingameUI.lbWaveName.text = language.UsingPack["wavethis"].Value + " " + (gameSession.sessionCount + 1);
        }
        playerController.HideController(false);
        SpawnMap(gameSession.currentMapID);
        alreadyShowRespawn = false;
        // Everyone is alive again, so an offer pending from a death in the last wave's change is dropped.
        CancelInvoke("ShowCallRespawn");
    }

    /// <summary>
    /// Destroys the current map, then instantiates the prefab whose id equals
    /// gameSession.currentMapID and shows its background sprite.
    /// </summary>
    private void SpawnMap (int mapID) {
        if (playingMap != null) {
            Destroy(playingMap.gameObject);
        }
        foreach (Map map in mapPrefabs) {
            if (map.id == gameSession.currentMapID) {
                playingMap = Instantiate(map, Vector3.zero, Quaternion.identity);
                mapBackground.sprite2D = bgSprites[playingMap.backgroundID];
            }
        }
    }

    /// <summary>
    /// Shows 3, 2 and 1 for waitTime each, then the fight text for half a second before AfterCount.
    /// With 0.75 that is 2.75 seconds of scaled time, so pausing stretches it.
    /// </summary>
    private IEnumerator coroCount (float waitTime) {
        ingameUI.ShowTime("3", 0.5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime("2", 0.5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime("1", 0.5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime(language.UsingPack["fight"].Value, 0.5f);
        yield return new WaitForSeconds(0.5f);

        AfterCount();

        ingameUI.ShowTime(string.Empty, 0.5f);
        yield break;
    }

    /// <summary>
    /// Starts play after the countdown: unfreezes everyone, shows the controls, enables drops from
    /// time 0 and records the adventure start time.
    /// </summary>
    private void AfterCount () {
        for (int i = 0; i < players.Length; i++) {
            players[i].DeFreeze();
        }

        // The saved equipped weapon is given only while the controlled character's waves counter
        // is 0; coroNextWave raises that counter after each cleared wave.
        if (PersistenData.UsingWeapon != -1 && playerController.info.waves == 0) {
            SpawnWeapon(PersistenData.UsingWeapon, players[0], Vector3.zero, true);
        }

        playerController.ShowController();
        allowSpawn = true;
        sinceSpawnWeapon = 0;

        if (playingMode == GameplayMode.ADVENTURE) {
            timeStartAdventure = Time.time;
        }

        // There is about a 15 percent chance per countdown that boxes fall this session, the first
        // after 5 seconds and then one every 1.5.
        if (UnityEngine.Random.Range(0f, 100f) < 15f) {
            sinceSpawnBox = 5;
            SpawnExplodingBoxCoro = StartCoroutine(coroSpawnExplodingBox(1.5f));
        }
    }

    /// <summary>
    /// Handles each character death raised by CharacterHealth. A kill by the controlled character
    /// on someone else counts toward the Kill mission; a self-kill or a null attacker does not.
    /// </summary>
    private void OnStickmanDie (CharacterInformation caller, CharacterInformation attacker) {
        if (attacker != null && attacker != caller) {
            if (attacker == playerController.info) {
                dailyMission.AddMissionProgress(MissionType.Kill, 1);
            }
        }
        if (playingMode == GameplayMode.ADVENTURE) {
            if (caller == playerController.info) {
                isWinAdventureMode = false;
                // The player's death offers a revive after half a second through Invoke.
                // CreateSession cancels that offer if a new session starts first.
                Invoke("ShowCallRespawn", 0.5f);
            }
            else {
                // The bot death that leaves the player as the last one alive wins the adventure.
                if (AlivePlayers <= 1 && playerController.info.isAlive) {
                    isWinAdventureMode = true;
                    EndGame();
                }
            }
        }
        else if (playingMode == GameplayMode.ENDLESS) {
            if (caller == playerController.info) {
                Invoke("ShowCallRespawn", 0.5f);
            }
            else {
                if (AlivePlayers <= 1 && playerController.info.isAlive) {
                    // Stopping the old coroNextWave first keeps two wave changes from running at
                    // once.
                    if (nextGameCoro != null) {
                        StopCoroutine(nextGameCoro);
                    }
                    nextGameCoro = StartCoroutine(coroNextWave());
                }
            }
        }
    }
    /// <summary>
    /// Set when a revive offer is shown and cleared in CreateSession, so there is one offer per
    /// session; a second death goes straight to EndGame.
    /// </summary>
    bool alreadyShowRespawn;
    public void ShowCallRespawn () {
        // Needs a ready rewarded video from GOAD; otherwise the match ends at once.
        if (FindObjectOfType<GOAD>().IsRewardedReady() && (alreadyShowRespawn == false)) {
            alreadyShowRespawn = true;
            // Everyone is frozen while the panel is up. Finishing the video revives and unfreezes;
            // cancelling ends the game.
            foreach (var st in players) {
                st.Freeze(true);
            }
            playerController.HideController(false);

            UnityEngine.Events.UnityEvent OnComplete = new UnityEngine.Events.UnityEvent();
            OnComplete.AddListener(delegate {
                playerController.Revive();
                FindObjectOfType<WatchVideoContinue>().HidePanel();

                foreach (var st in players) {
                    st.DeFreeze();
                }
            });


            UnityEngine.Events.UnityEvent OnCancel = new UnityEngine.Events.UnityEvent();
            OnCancel.AddListener(delegate {
                EndGame();
                FindObjectOfType<WatchVideoContinue>().HidePanel();
            });

            FindObjectOfType<WatchVideoContinue>().ShowPanel(OnComplete, OnCancel);
        }
        else {
            EndGame();
        }
    }

    /// <summary>
    /// Same revive steps as the panel's completion listener, callable from outside.
    /// </summary>
    public void Revive () {
        playerController.Revive();
        FindObjectOfType<WatchVideoContinue>().HidePanel();

        foreach (var st in players) {
            st.DeFreeze();
        }
    }

    /// <summary>
    /// Unfreezes everyone, stamps the adventure end time and stops the run animation. It then
    /// restarts the end sequence, stopping any copy already running.
    /// </summary>
    private void EndGame () {
        foreach (var st in players) {
            st.DeFreeze();
        }

        if (playingMode == GameplayMode.ADVENTURE) {
            timeEndAdventure = Time.time;
            playerController.info.GetComponent<CharacterHealth>().EndingGame = true;
        }
        playerController.info.GetComponent<CharacterStep>().StopRunAnimation();

        if (endgameCoro != null) {
            StopCoroutine(endgameCoro);
        }
        endgameCoro = StartCoroutine(coroEndgame());
    }

    /// <summary>
    /// Stops box and weapon spawning, clears bullets, shows the win, lose or game-over text and
    /// disables the player controller. After 2.5 seconds it requests an interstitial ad and shows
    /// the post-game screen.
    /// </summary>
    private IEnumerator coroEndgame () {
        if (SpawnExplodingBoxCoro != null) {
            StopCoroutine(SpawnExplodingBoxCoro);
        }
        if (playingMode == GameplayMode.ADVENTURE) {
            if (isWinAdventureMode) {
                ingameUI.ShowTime(language.UsingPack["youwin"].Value, 3);
            }
            else {
                ingameUI.ShowTime(language.UsingPack["youloose"].Value, 3);
            }
        }
        else if (playingMode == GameplayMode.ENDLESS) {
            ingameUI.ShowTime(language.UsingPack["gameover"].Value, 3);
        }

        if (spawnWeaponCoro != null) {
            StopCoroutine(spawnWeaponCoro);
        }

        foreach (var o in FindObjectsOfType<Bullet>()) {
            if (o != null && o.gameObject != null) {
                Destroy(o.gameObject);
            }
        }

        playerController.gameObject.SetActive(false);

        yield return new WaitForSeconds(2.5f);
        FindObjectOfType<GOAD>().ShowInterstial(null);
        ingameUI.ShowTime(string.Empty, 0.5f);
        ingameUI.ShowPostGame();
        shopcoin.ShowCoinTopRight(true);
        inGameplay = false;
        yield break;
    }

    /// <summary>
    /// The ENDLESS wave change clears boxes, counts the ClearWave mission and shows one of six
    /// random wave-done lines.
    /// </summary>
    private IEnumerator coroNextWave () {
        if (SpawnExplodingBoxCoro != null) {
            StopCoroutine(SpawnExplodingBoxCoro);
        }
        foreach (var o in createdBox) {
            if (o != null) {
                Destroy(o);
            }
        }
        createdBox.Clear();

        dailyMission.AddMissionProgress(MissionType.ClearWave, 1);

        ingameUI.ShowTime(language.UsingPack["donewavecall" + UnityEngine.Random.Range(0, 6)].Value, 0.5f);

        // Runs at half speed for one real second. fixedDeltaTime is halved too, 1/120 against
        // 1/60, so physics keeps the same steps per real second. WaitForSecondsRealtime keeps the
        // slow-down from stretching to two seconds.
        Time.timeScale = .5f;
        Time.fixedDeltaTime = .0083333340f;
        playerController.info.waves++;
        allowSpawn = false;

        yield return new WaitForSecondsRealtime(1f);

        Time.timeScale = 1;
        Time.fixedDeltaTime = .016666668f;

        foreach (var o in FindObjectsOfType<Bullet>()) {
            if (o != null && o.gameObject != null) {
                Destroy(o.gameObject);
            }
        }

        // Each character drops its weapon and is frozen before all held and loose weapons are
        // destroyed.
        foreach (var st in players) {
            st.GetComponent<CharacterFighting>().DropWeapon();
            st.Freeze(false);
        }

        foreach (var w in weaponCreated) {
            if (w != null && w.gameObject != null) {
                Destroy(w.gameObject);
            }
        }
        weaponCreated.Clear();

        ingameUI.ShowTime(string.Empty, 0.5f);

        // Advancing the session before CreateSession raises sessionCount, which sets the new bot
        // health and wave label. CreateSession then rebuilds the map from
        // gameSession.currentMapID.
        gameSession.NextSession();
        CreateSession();

        playingMap.PrepareToTween();

        // The new map slides from z -100 to its origin while each character tweens to its spawn
        // point, offset by its main rig's local position.
        playingMap.tweener.transform.position = new Vector3(0, 0, -100);
        playingMap.tweener.from = playingMap.tweener.transform.localPosition;
        playingMap.tweener.to = Vector3.zero;
        playingMap.tweener.ResetToBeginning();
        playingMap.tweener.PlayForward();

        for (int i = 0; i < players.Length; i++) {
            players[i].tweener.from = players[i].tweener.transform.localPosition;
            players[i].tweener.to = playingMap.spawnPosition[i].position - players[i].mainRig.transform.localPosition;
            players[i].tweener.ResetToBeginning();
            players[i].tweener.PlayForward();
        }

        // After the 0.8 second slide the map is settled, the backpack is refreshed and the
        // countdown restarts.
        yield return new WaitForSeconds(.8f);

        playingMap.DoneTween();

        List<int> weaponIDs = new List<int>();
        foreach (Weapon w in weaponPool) {
            if (PersistenData.checkHasItem(w.PrefKey)) {
                weaponIDs.Add(w.id);
            }
        }
        backpackUI.InitBackPack(weaponIDs);

        if (countCoro != null) {
            StopCoroutine(countCoro);
        }
        countCoro = StartCoroutine(coroCount(0.75f));

        yield break;
    }

    /// <summary>
    /// Called from the pre-game screen. Any running countdown is stopped first, so two never
    /// overlap.
    /// </summary>
    public void TouchToStartGame () {
        ingameUI.ShowInplay();
        if (countCoro != null) {
            StopCoroutine(countCoro);
        }
        countCoro = StartCoroutine(coroCount(0.75f));
    }

    public TweenScale pauseTweener;
    public GameObject joystickObject;
    /// <summary>
    /// Time scale 0 halts scaled waits, including the countdown and spawn timers, until ResumeGame
    /// sets it back to 1.
    /// </summary>
    public void PauseGame () {
        UnityEngine.Time.timeScale = 0.0f;
        ingameUI.ShowPausePanel();
        playerController.HideController(true);
        pauseTweener.ResetToBeginning();
        pauseTweener.PlayForward();

        SDKManager.GetInstance().AdShowRequest_Unity(7, 2001);
    }

    public void ResumeGame () {
        Time.timeScale = 1.0f;
        ingameUI.HidePausePanel();
        joystickObject.SetActive(true);
        playerController.ShowController();
    }

    

    /// <summary>
    /// Every delayTime seconds while allowSpawn is set, destroys the unpicked weapons of the last
    /// batch and drops a random weapon at each spawn transform.
    /// </summary>
    private IEnumerator coroSpawnWeapon (float delayTime) {
        while (true) {
            if (sinceSpawnWeapon <= 0 && allowSpawn) {
                sinceSpawnWeapon = delayTime;
                //destroy old
                foreach (Weapon w in previousSpawn) {
                    if (w != null && w.owner == null) {
                        Destroy(w.gameObject);
                        weaponCreated.Remove(w);
                    }
                }
                previousSpawn.Clear();
                //spawn new
                foreach (Transform t in weaponSpawns) {
                    Weapon wp = SpawnWeapon(UnityEngine.Random.Range(0, weaponPool.Length), null, t.position, false);
                    weaponCreated.Add(wp);
                    previousSpawn.Add(wp);
                }
            }
            sinceSpawnWeapon -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
}
