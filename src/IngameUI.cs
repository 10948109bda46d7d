/*
 * Drives the in-game NGUI screens through three phases (pre-game, in-play and post-game), showing
 * one phase panel at a time and reaching into `Game` for state and actions. Pre-game opens the
 * how-to-play guide first, then a weapon picker built from the owned weapons in `game.weaponPool`.
 * `StartPlayGame` destroys that list when play begins. Post-game reads the player's stats,
 * computes a coin reward that depends on the gameplay mode and adds it to `PersistenData.Coin`.
 * `currentCoinEarned` holds that reward so the x2 coin action can grant it again. `Awake`
 * publishes the component through the static `instance`.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameUI : GameUI
{
    public static IngameUI instance;
    public Game game;
    public GameObject panelPregame;
    public GameObject panelInplay;
    public GameObject panelPostGame;
    public GameObject panelHowToPlay;
    public GameObject panelSelectWeapon;
    public GameObject x2CoinButton;
    public UILabel lbMapName;
    public UILabel lbWaveName;
    public UILabel lbTime;


    public UICenterOnChild center;
    public Transform[] guideObjects;

    public UIScrollView scrView;
    public UIGrid grid;
    public SelectWeaponPrefab selectWeaponPrefab;

    public UILabel lbKill;
    public UILabel lbHeadShot;
    public UILabel lbWaves;
    public UILabel lbTotalScore;
    public UILabel lbCoin;

    public UILabel lbKillA;
    public UILabel lbTimeA;
    public UILabel lbCoinA;

    public UILabel lbWinOrLoose;

    /// <summary>
    /// Reward from the most recent `ShowGameStats` call, kept so `x2Coin2` can add the same amount
    /// a second time.
    /// </summary>
    int currentCoinEarned;

    public GameObject panelAdventure;
    public GameObject panelEndless;
    public GameObject buttonNextLevelA;
    public GameObject x2CoinButtonA;

    public TweenScale howtoplayTweener;
    public TweenScale selectWeaponTweener;

    public UITweener[] tweenItems;

    public UILabel lbx2CoinA;
    public UILabel lbx2Coin;

    [SerializeField]
    List<SelectWeaponPrefab> currentListing;


    public UISprite[] sprHealthBar;
    public UILabel[] lbName;

    public UILabel[] lbPowerUpCount;
    public UIGrid gridPowerUps;

    public UISprite sprSound;
    public UISprite sprMusic;

    public UILabel lbSound;
    public UILabel lbMusic;

    public GameObject pausePanel;

    private void Awake()
    {
        instance = this;		
	}

    public void ShowPlayingInfo(string mapName, int waveCount)
    {
        lbMapName.text = mapName;
        lbWaveName.text = "Wave " + waveCount;
    }

    public void ShowPreGame()
    {
        panelPregame.SetActive(true);
        panelInplay.SetActive(false);
        panelPostGame.SetActive(false);

        // Pre-game always begins on the how-to-play guide, and weapon selection comes after it.
        ShowHowToPlay();
    }

    public void ShowInplay()
    {
        panelPregame.SetActive(false);
        panelInplay.SetActive(true);
        panelPostGame.SetActive(false);


    }

    public void ShowPostGame()
    {
        panelPregame.SetActive(false);
        panelInplay.SetActive(false);
        panelPostGame.SetActive(true);
        ShowGameStats(game.playerController.info);

    }

    /// <summary>
    /// Shows the result panel for the current mode, credits the coin reward at once and restarts
    /// every entry in `tweenItems`. In a mode that is neither ADVENTURE nor ENDLESS, no panel or
    /// reward changes, but the tweens still play.
    /// </summary>
    void ShowGameStats(CharacterInformation info)
    {
        if (game.playingMode == Game.GameplayMode.ADVENTURE)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(8, 5001);

            panelAdventure.SetActive(true);
            panelEndless.SetActive(false);
            // The win or lose text comes from the active language pack, looked up under the
            // "youwin" or "youloose" key.
            lbWinOrLoose.text = game.isWinAdventureMode ? game.language.UsingPack["youwin"].Value : game.language.UsingPack["youloose"].Value;

            lbKillA.text = info.kills + "";

            float time = (game.timeEndAdventure - game.timeStartAdventure);
            lbTimeA.text = time.ToString("0.0") + "s";


            // A win pays 30 per kill plus a time bonus of up to 70. The bonus is 70 up to 15 s,
            // then falls linearly to 0 at 30 s. Example: 4 kills in 20 s gives 120 + round((1 -
            // 5/15) × 70) = 120 + 47 = 167. A loss pays nothing.
            if (game.isWinAdventureMode)
            {
                currentCoinEarned = info.kills * 30;
                if (time <= 15)
                {
                    currentCoinEarned = currentCoinEarned + 70;
                }
                else
                {
                    // The clamp keeps the bonus from going negative at 30 s or later.
                    float extratime = Mathf.Clamp(time - 15, 0, 15);
                    currentCoinEarned = currentCoinEarned + Mathf.RoundToInt((1 - (extratime / 15)) * 70);
                }               
            }
            else
            {
                currentCoinEarned = 0;
            }

            lbCoinA.text = currentCoinEarned + "";
            // The reward is added to saved coins here, before any doubling, so the x2 button only
            // has to add it once more.
            PersistenData.Coin += currentCoinEarned;

            lbx2CoinA.text = "+" + currentCoinEarned;
            x2CoinButtonA.SetActive(currentCoinEarned > 0);

            if (game.isWinAdventureMode)
            {
                // This runs before the next-level check below, so winning the current level can
                // enable the next-level button straight away.
                game.SetStarAndUnlockNext(info.kills);
            }

      
            buttonNextLevelA.SetActive(game.IsNextLevelUnlocked());
        }
        else if (game.playingMode == Game.GameplayMode.ENDLESS)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(8, 5001);

            panelAdventure.SetActive(false);
            panelEndless.SetActive(true);

            // Endless score: kills are worth 100, headshots 10 and waves 500, and coins are score
            // / 5 rounded. Example: 10 kills, 3 headshots and 2 waves give 1000 + 30 + 1000 = 2030
            // points and 406 coins.
            int score = info.kills * 100 + info.headShots * 10 + info.waves * 500;
            currentCoinEarned = Mathf.RoundToInt(score / 5f);

            lbKill.text = info.kills + "";
            lbHeadShot.text = info.headShots + "";
            lbWaves.text = info.waves + "";
            lbTotalScore.text = score + "";
            lbCoin.text = currentCoinEarned + "";
            PersistenData.Coin += currentCoinEarned;

            lbx2Coin.text = "+" + currentCoinEarned;
            x2CoinButton.SetActive(currentCoinEarned > 0);

        }


        foreach (UITweener t in tweenItems)
        {
            t.ResetToBeginning();
            t.PlayForward();
        }

    }

    public void NextLevel()
    {
        game.NextLevel();
        // `Replay` resumes and starts a new game after `game.NextLevel` has advanced the level.
        Replay();
    }

    /// <summary>
    /// Stores the "doubleCoin" flag in PlayerPrefs and requests an ad. No coins are added here.
    /// </summary>
    public void x2Coin()
    {
        PlayerPrefs.SetInt("doubleCoin", 1);
        SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
    }

    /// <summary>
    /// Adds `currentCoinEarned` again on top of the amount already credited in `ShowGameStats`,
    /// which doubles the total. It hides both x2 buttons so neither panel can offer the bonus
    /// again.
    /// </summary>
    public void x2Coin2()
    {
        PersistenData.Coin += currentCoinEarned;
        x2CoinButton.SetActive(false);
        x2CoinButtonA.SetActive(false);
    }


    public void StartPlayGame()
    {
        game.TouchToStartGame();
        // The weapon entries are destroyed once play begins, so the next visit to the picker
        // builds a fresh list.
        ClearList();
    }

    public void RateNow()
    {
    }

    public void ToMenu()
    {
        game.ResumeGame();
        game.LoadMenu(false);
    }

    public void Replay()
    {
        game.ResumeGame();
        game.StartNewGame();
    }

    /// <summary>
    /// Restarts the scale and alpha tweens on the time label. `duration` sets only the alpha (fade)
    /// tween's length.
    /// </summary>
    public void ShowTime(string time, float duration = 0.5f)
    {
        lbTime.text = time;
        lbTime.GetComponent<TweenAlpha>().duration = duration;
        lbTime.GetComponent<TweenScale>().ResetToBeginning();
        lbTime.GetComponent<TweenScale>().PlayForward();
        lbTime.GetComponent<TweenAlpha>().ResetToBeginning();
        lbTime.GetComponent<TweenAlpha>().PlayForward();
    }
    #region HowToPlay
    /// <summary>
    /// Moves to the guide page after the one currently centred, wrapping from the last to the
    /// first. If the centred object is not one of `guideObjects`, index stays 0 and the first page
    /// is shown.
    /// </summary>
    public void NextGuide()
    {
        int index = 0;
        for (int i = 0; i < guideObjects.Length; ++i)
        {
            if (guideObjects[i].gameObject == center.centeredObject)
            {
                index = i + 1;

                if (index >= guideObjects.Length)
                    index = 0;
                break;
            }
        }

        center.CenterOn(guideObjects[index]);
    }

    /// <summary>
    /// Mirror of `NextGuide`: it wraps from the first page to the last, and falls back to page 0
    /// when no match is found.
    /// </summary>
    public void PrevGuide()
    {
        int index = 0;
        for (int i = 0; i < guideObjects.Length; ++i)
        {
            if (guideObjects[i].gameObject == center.centeredObject)
            {
                index = i - 1;

                if (index < 0)
                    index = guideObjects.Length - 1;
                break;
            }
        }

        center.CenterOn(guideObjects[index]);
    }

    #endregion

    public void ShowHowToPlay()
    {
        panelHowToPlay.SetActive(true);
        panelSelectWeapon.SetActive(false);

        howtoplayTweener.ResetToBeginning();
        howtoplayTweener.PlayForward();
    }

    /// <summary>
    /// If the player owns no weapon in the pool, the picker stays hidden and the game starts
    /// immediately instead.
    /// </summary>
    public void ShowSelectWeapon()
    {
        panelHowToPlay.SetActive(false);
        bool validSelection = LoadOwnedWeaponList();

        panelSelectWeapon.SetActive(validSelection);

        if (!validSelection)
        {
            StartPlayGame();
        }
        else
        {
            selectWeaponTweener.ResetToBeginning();
            selectWeaponTweener.PlayForward();
        }
    }

    /// <summary>
    /// Returns whether any pool weapon is owned, and fills the grid only when one is. The first
    /// loop just detects ownership. Then an entry with a null weapon is added first, followed by
    /// one entry per owned weapon in pool order.
    /// </summary>
    bool LoadOwnedWeaponList()
    {
        bool validSelection = false;

        foreach (Weapon w in game.weaponPool)
        {
            if (PersistenData.checkHasItem(w.PrefKey))
            {
                validSelection = true;
                break;
            }
        }

        if (validSelection)
        {
            if(currentListing == null)
                currentListing = new List<SelectWeaponPrefab>();

            SelectWeaponPrefab p = Instantiate<SelectWeaponPrefab>(selectWeaponPrefab, grid.transform);
            p.SetItem(null, this);   
            currentListing.Add(p);

            foreach (Weapon w2 in game.weaponPool)
            {
                if (PersistenData.checkHasItem(w2.PrefKey))
                {
                    SelectWeaponPrefab p2 = Instantiate<SelectWeaponPrefab>(selectWeaponPrefab, grid.transform);
                    p2.SetItem(w2, this);
                    currentListing.Add(p2);
                }
            }

            // The scroll view and grid are repositioned 0.05 s later through `Invoke`, rather than
            // in this call.
            Invoke("ResetPositionList", 0.05f);
        }

        return validSelection;

    }

    /// <summary>
    /// Destroys every entry created by `LoadOwnedWeaponList`, skipping any already destroyed, then
    /// empties the list.
    /// </summary>
    void ClearList()
    {
        if (currentListing != null)
        {
            foreach (SelectWeaponPrefab item in currentListing)
            {
                if (item != null && item.gameObject != null)
                {
                    Destroy(item.gameObject);
                }
            }
        }

        currentListing.Clear();
    }

    void ResetPositionList()
    {
        scrView.ResetPosition();
        grid.Reposition();
    }


    /// <summary>
    /// Persists the chosen weapon ID, then has every listed entry refresh through `ShowUsing`.
    /// </summary>
    public void UseWeapon(int weaponID)
    {
        PersistenData.UseWeapon(weaponID);

        foreach (SelectWeaponPrefab prefs in currentListing)
        {
            prefs.ShowUsing();
        }
    }

    /// <summary>
    /// Slots 0, 1 and 2 show the heal, immo and freeze power-up counts in that order. A slot's
    /// parent object is hidden when its count is zero.
    /// </summary>
    public void ShowPowerUpCount()
    {
        if (PersistenData.HealPowerUps == 0)
        {
            lbPowerUpCount[0].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lbPowerUpCount[0].transform.parent.gameObject.SetActive(true);
            lbPowerUpCount[0].text = PersistenData.HealPowerUps + "";
        }

        if (PersistenData.ImmoPowerUps == 0)
        {
            lbPowerUpCount[1].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lbPowerUpCount[1].transform.parent.gameObject.SetActive(true);
            lbPowerUpCount[1].text = PersistenData.ImmoPowerUps + "";
        }

        if (PersistenData.FreezePowerUps == 0)
        {
            lbPowerUpCount[2].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lbPowerUpCount[2].transform.parent.gameObject.SetActive(true);
            lbPowerUpCount[2].text = PersistenData.FreezePowerUps + "";
        }

        // The grid is repositioned after the visibility changes so it lays out the current set of
        // slots.
        gridPowerUps.Reposition();
    }

    /// <summary>
    /// Before the pause panel opens, the sound and music toggles are drawn from saved settings:
    /// green with the localized "on" text when enabled, grey with "off" otherwise.
    /// </summary>
    public void ShowPausePanel()
    {
        if (PersistenData.Sound)
        {
            sprSound.color = new Color32(38, 147, 40, 255);
            lbSound.text = Game.instance.language.UsingPack["on"].Value;
        }
        else
        {
            sprSound.color = Color.grey;
            lbSound.text = Game.instance.language.UsingPack["off"].Value;
        }

        if (PersistenData.Music)
        {
            sprMusic.color = new Color32(38, 147, 40, 255);
            lbMusic.text = Game.instance.language.UsingPack["on"].Value;
        }
        else
        {
            sprMusic.color = Color.grey;
            lbMusic.text = Game.instance.language.UsingPack["off"].Value;
        }

        pausePanel.SetActive(true);
    }

    public void HidePausePanel()
    {
        pausePanel.SetActive(false);
    }
}
