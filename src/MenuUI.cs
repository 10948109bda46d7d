/*
 * Main menu controls: they start endless gameplay, open the shop and options, and run the exit
 * confirmation. The Escape key in Update, like a direct call, opens the confirmation popup, and
 * Exit leaves through SDKManager.
 */
using UnityEngine;


public class MenuUI : GameUI
{
    public Game game;

    public ShopItemUI shopItem;
    public ShopCoinUI shopCoin;
    public OptionsUI options;
    public DailyMissionUI achievements;

    public GameObject confirmExit;
    public TweenScale exitTweener;


    void Awake()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Pressing Escape again while the popup is open restarts its scale animation from the
            // beginning.
            ShowConfirmExit();
        }
    }

    public void LoadEndless()
    {
        // The -1 arguments are passed for endless mode in place of specific level values.
        game.LoadGameplay(Game.GameplayMode.ENDLESS, -1, -1);
        SDKManager.GetInstance().AdShowRequest_Unity(7, 1001);
    }

    public void OpenShop()
    {
        shopItem.ShowShop();
        SDKManager.GetInstance().AdShowRequest_Unity(7, 1001);
    }

    public void ShowOptions()
    {
        options.Show();
    }

    public void ShowConfirmExit()
    {
        confirmExit.SetActive(true);
        exitTweener.ResetToBeginning();
        exitTweener.PlayForward();
    }

    public void HideConfirmExit()
    {
        confirmExit.SetActive(false);
    }

    public void Exit()
    {
        SDKManager.GetInstance().Quit_Unity();
    }
}
