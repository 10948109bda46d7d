using UnityEngine;

/// <summary>
/// Shows an interstitial ad when the panel is enabled
/// </summary>
public class ShowAD2001 : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
    /// <summary>
    /// Runs on every enable, so each reopening makes an alternating interstitial request.
    /// </summary>
    void OnEnable()
    {
        SDKManager.GetInstance().AdShowRequest_Unity(7, 1001);
    }
}
