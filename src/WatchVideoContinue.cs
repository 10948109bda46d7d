/*
 * Shows a revive offer with a 10-second countdown. ShowPanel stores the callbacks, opens the panel
 * with a scale tween and starts counting. Update ticks the count, reveals the decline button at
 * five seconds and calls NoThanks at zero. WatchAdsToRevive2 revives the player, either directly
 * or from SDKManager.onAdClose.
 */
using UnityEngine;
using UnityEngine.Events;

public class WatchVideoContinue : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the last instance to wake replaces earlier ones.
    /// </summary>
    public static WatchVideoContinue instance;
    private UnityEvent onWatchDoneEvent;
    private UnityEvent onWatchFailEvent;

    public GameObject panel;

    [SerializeField] private UISprite sprBar;
    [SerializeField] private UILabel lbTimeCount;

    private bool counting = false;
    private float timeToCount = 10f;
    public GameObject nothanksbutton;
    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        Debug.LogError(Game.instance.players[0].tweener.transform.position);
        if (counting)
        {
            timeToCount -= Time.deltaTime;
            // The label truncates, so 9.7 seconds shows 9. The bar loses 36 pixels per second: 360
            // at the start, 180 at five seconds.
            lbTimeCount.text = ((int)timeToCount) + "";
            sprBar.width = Mathf.RoundToInt(36 * timeToCount);

            if(timeToCount <= 5 && nothanksbutton.activeSelf == false) {
                nothanksbutton.SetActive(true);
            }

            if (timeToCount <= 0)
            {
                // NoThanks fires the fail event and hides the panel, which also stops the count.
                NoThanks();
                counting = false;
            }
        }
    }

    public void ShowPanel(UnityEvent onWatchDoneEvent, UnityEvent onWatchFailEvent)
    {
        this.onWatchDoneEvent = onWatchDoneEvent;
        this.onWatchFailEvent = onWatchFailEvent;
        panel.SetActive(true);
        // Resetting before PlayForward replays the scale tween from its start every time the panel
        // opens.
        panel.GetComponent<TweenScale>().ResetToBeginning();
        panel.GetComponent<TweenScale>().PlayForward();
        nothanksbutton.SetActive(false);
        timeToCount = 10;
        counting = true;
    }

    public void WatchAdsToRevive()
    {
        SDKManager.GetInstance().AdShowRequest_Unity(6, 2001);
        WatchAdsToRevive2();
    }
    public void WatchAdsToRevive2()
    {
        Game.instance.Revive();
        Debug.LogError(Game.instance.players[0].tweener.transform.position);
        var playerPos = Game.instance.players[0].tweener.transform.position;
        // Vector3 is a struct, so the raised copy must be written back; the player ends 12 units
        // above where Revive put them.
        playerPos.y += 12;
        Game.instance.players[0].tweener.transform.position = playerPos;
        Debug.LogError(Game.instance.players[0].tweener.transform.position);
    }

    public void NoThanks()
    {
        if (onWatchFailEvent != null)
        {
            onWatchFailEvent.Invoke();
        }

        HidePanel();
    }

    public void HidePanel()
    {
        counting = false;
        panel.SetActive(false);        
    }
}
