/*
 * Localizes the menu and HUD labels. On Start, each TextAsset in languagePacks is parsed as JSON
 * into packNode at the same index. The labels are then filled from the pack chosen by
 * PersistenData.Language, and ShowLanguage is subscribed to PersistenData.OnLanguageChange so that
 * later changes relabel everything. PersistenData.Language is used directly as an array index, so
 * it must be below the number of packs. packNode stays null until Start has run.
 */
using UnityEngine;
using SimpleJSON;

public class GameLanguguage : MonoBehaviour {

    /// <summary>
    /// The order of these assets defines the language numbers: element 0 is language 0, and so on.
    /// </summary>
    public TextAsset[]  languagePacks;

    public UILabel lbAdventure;
    public UILabel lbEndless;
    public UILabel lbShop;
    public UILabel lbDailyMission;
    public UILabel lbReallyWantToQuit;
    public UILabel lbKeepPlay;
    public UILabel lbQuit;
    public UILabel lbOptionTitle;

    public UILabel lbDailyMissionTitle;

    public UILabel lbShopTitle;
    public UILabel lbWeaponTab;
    public UILabel lbPowerUpsTab;
    public UILabel lbNeedMoreCoin;
    public UILabel lbLevel;
    public UILabel lbDamage;
    public UILabel lbRateOfFire;
    public UILabel lbRecoil;
    public UILabel lbAmmo;
    public UILabel lbYouHave;
    public UILabel lbYouCanUpGrade;
    public UILabel lbUpgrade;

    public UILabel lbShopCoinTitle;
    public UILabel lbDailyRewardTitle;
    public UILabel lbClaim;

    public UILabel lbAdventureTitle;

    public UILabel controlLeft;
    public UILabel controlRight;

    public UILabel lbAskContinue;
    public UILabel lbWatchVideo;
    public UILabel lbNoThanks;

    /// <summary>
    /// Holds the parsed form of each pack, indexed the same way as languagePacks.
    /// </summary>
    JSONNode[] packNode;

    public OptionsUI options;

    public UILabel lbHowToPlayTitle;
    public UILabel lbContinue;
    public UILabel lbMoveAndAim;
    public UILabel lbHoldAttack;
    public UILabel lbTapJump;
    public UILabel lbBtnBackPack;
    public UILabel lbBuyPowerUps;
    public UILabel lbWinround;
    public UILabel lbSelectWeapon;
    public UILabel lbStart;
    public UILabel lbPausedTitle;
    public UILabel lbSelectWeaponToEquip;

    public UILabel lbLikethisgame;
    public UILabel lbRateus;
    public UILabel lbButtonRate;

    public UILabel lbGameCompleted;
    public UILabel lbKills;
    public UILabel lbHeadshots;
    public UILabel lbWaves;
    public UILabel lbScores;
    public UILabel lbCoin;

    public UILabel lbx2Coins;

    public UILabel lbNeedHelp;
    public UILabel lbHelpDesc;
    public UILabel lbToShop;

    public UILabel lbKillA;
    public UILabel lbTimeA;
    public UILabel lbCoinA;
    public UILabel lbX2A;


    /// <summary>
    /// Lets other code look up any key in the current language's pack without parsing the pack
    /// again.
    /// </summary>
    public JSONNode UsingPack
    {
        get { return packNode[PersistenData.Language]; }
    }

    void Start()
    {
        packNode = new JSONNode[languagePacks.Length];
        for (int i = 0; i < languagePacks.Length; i++)
        {
            // TextAsset.ToString returns the asset's text, which is parsed as JSON here.
            packNode[i] = JSONNode.Parse(languagePacks[i].ToString());
        }

        // The current language is applied before subscribing, so the labels are correct even if no
        // change event ever fires.
        ShowLanguage(PersistenData.Language);

        // The static event keeps this component referenced until OnDestroy removes the handler.
        PersistenData.OnLanguageChange += ShowLanguage;
    }

    void OnDestroy()
    {
        PersistenData.OnLanguageChange -= ShowLanguage;
    }

    public void ShowLanguage(int language)
    {
        // An index outside packNode throws here, before any label is changed.
        JSONNode langPack = packNode[language];

        // Each label reads a fixed key. Every pack must therefore contain the same key names.
        lbAdventure.text = langPack["adventuregame"].Value;
        lbEndless.text = langPack["endlessgame"].Value;
        lbAdventureTitle.text = langPack["adventuretitle"].Value;
        lbShop.text = langPack["shop"].Value;
        lbDailyMission.text = langPack["dailymissions"].Value;
        lbReallyWantToQuit.text = langPack["reallyquit"].Value;
        lbKeepPlay.text = langPack["keepplaying"].Value;
        lbQuit.text = langPack["quit"].Value;
        lbOptionTitle.text = langPack["options"].Value;
        // Some keys feed more than one label: "dailymissions" and "shop" fill both a button and a
        // title, and "killcount" and "coinall" are used again for the A labels.
        lbDailyMissionTitle.text = langPack["dailymissions"].Value;
        lbShopTitle.text = langPack["shop"].Value;
        lbWeaponTab.text = langPack["weapontab"].Value;
        lbPowerUpsTab.text = langPack["powerupstab"].Value;
        lbNeedMoreCoin.text = langPack["needcoinhere"].Value;
        lbYouHave.text = langPack["youhave"].Value;
        lbLevel.text = langPack["level"].Value;
        lbDamage.text = langPack["damage"].Value;
        lbRateOfFire.text = langPack["rateoffire"].Value;
        lbRecoil.text = langPack["recoil"].Value;
        lbAmmo.text = langPack["ammo"].Value;
        lbYouCanUpGrade.text = langPack["youcanupgrade"].Value;
        lbUpgrade.text = langPack["lbUpgrade"].Value;
        lbShopCoinTitle.text = langPack["shopcoin"].Value;
        lbDailyRewardTitle.text = langPack["dailyreward"].Value;
        lbClaim.text = langPack["claim"].Value;


        lbHowToPlayTitle.text = langPack["howtoplay"].Value;
        lbContinue.text = langPack["continue"].Value;
        lbMoveAndAim.text = langPack["moveandaim"].Value;
        lbHoldAttack.text = langPack["holdattack"].Value;
        lbTapJump.text = langPack["tapjump"].Value;
        lbBtnBackPack.text = langPack["backpack"].Value;
        lbBuyPowerUps.text = langPack["buypowerups"].Value;
        lbWinround.text = langPack["winround"].Value;
        lbSelectWeapon.text = langPack["selectweapon"].Value;
        lbStart.text = langPack["startgamenow"].Value;
        lbPausedTitle.text = langPack["pausegame"].Value;
        lbSelectWeaponToEquip.text = langPack["selecttoequip"].Value;

        lbLikethisgame.text = langPack["likethisgame"].Value;
        lbRateus.text = langPack["likedesc"].Value;
        lbButtonRate.text = langPack["ratenow"].Value;

        lbGameCompleted.text = langPack["gamecompleted"].Value;
        lbKills.text = langPack["killcount"].Value;
        lbHeadshots.text = langPack["headshotcount"].Value;
        lbWaves.text = langPack["wavecount"].Value;
        lbScores.text = langPack["scoreall"].Value;
        lbCoin.text = langPack["coinall"].Value;


        lbNeedHelp.text = langPack["needhelp"].Value;
        lbHelpDesc.text = langPack["shopdesc"].Value;
        lbToShop.text = langPack["toshop"].Value;

        // These reuse the end-of-game keys, so changing a key's text updates both screens.
        lbKillA.text = langPack["killcount"].Value;
        lbTimeA.text = langPack["gameduration"].Value;
        lbCoinA.text = langPack["coinall"].Value;

        controlLeft.text = langPack["controlleft"].Value;
        controlRight.text = langPack["controlright"].Value;

        lbAskContinue.text = langPack["askcontinue"].Value;
        lbWatchVideo.text = langPack["watchvideo"].Value;
        lbNoThanks.text = langPack["notks"].Value;

        // After relabeling, OptionsUI is asked to recheck its sound and music display.
        options.checkShowSound();
        options.checkShowMusic();

    }//end of ShowLanguage
}
