/*
 * Delivers ad-close results to callers by deferring them to Update. The ad close handlers only set
 * flags. Each frame Update checks those flags, clears them, and invokes the UnityEvent that was
 * stored by ShowInterstial or ShowRewarded. Each Show call stores its callbacks before loading, so
 * a second call replaces the callbacks of the first one.
 */
using UnityEngine;
using UnityEngine.Events;

public class GOAD : MonoBehaviour {


    /// <summary>
    /// Decides which rewarded callback runs when the ad closes: true invokes onRewardCompleted,
    /// false invokes onRewardFailed. It is cleared only on the completed path.
    /// </summary>
    bool rewardDone;
    bool rewardClosed;

    bool interstialClosed;

    float lastTimeShowAd;

    float timeShowAd = 60;
    string appId = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
    string intersitialId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    string rewardedId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

    UnityEvent onRewardCompleted;
    UnityEvent onRewardFailed;
    UnityEvent onIntersitialClosed;

    // Use this for initialization
    void Start () {
        Init();
    }
	
    void Init()
    {
        LoadInterstial();
        LoadRewarded();
    }

    void LoadInterstial()
    {
    }
    private void Interstitial_OnAdClosed(object sender, System.EventArgs e)
    {
        interstialClosed = true;
    }

    void LoadRewarded()
    {
    }
    private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        rewardClosed = true;
    }

    public void ShowInterstial(UnityEvent onClosed)
    {
        // Overwrites any callback left from an earlier caller that has not fired yet.
        onIntersitialClosed = onClosed;
        LoadInterstial();
    }

    public void ShowRewarded(UnityEvent onCompleted, UnityEvent onFailed)
    {
        onRewardCompleted = onCompleted;
        onRewardFailed = onFailed;
        LoadRewarded();        
    }

    public bool IsRewardedReady()
    {
        return true;
    }

    void Update()
    {
        if (rewardClosed)
        {
            // The flag is cleared before any callback runs, so each close fires at most one
            // callback per frame.
            rewardClosed = false;
            if (rewardDone)
            {
                rewardDone = false;
                // The events stay null until the matching Show method has been called.
                if(onRewardCompleted != null)
                    onRewardCompleted.Invoke();
            }
            else
            {
                if(onRewardFailed != null)
                    onRewardFailed.Invoke();
            }
        }

        if (interstialClosed)
        {
            interstialClosed = false;
            if(onIntersitialClosed != null)
                onIntersitialClosed.Invoke();
        }
    }
}
