/*
 * Pauses game time (timeScale 0) when OnHideUnity reports the game hidden, and restores normal
 * speed (1) when it is shown again.
 */
using UnityEngine;

public class GOFB : MonoBehaviour {

	public GOFB () {}

    // Use this for initialization
    void Start () {
		
	}
	
    void InitCallback()
    {
    }

    void OnHideUnity(bool isGameShown)
    {
		if (!isGameShown)
        {
            Time.timeScale = 0;
        } else {
            Time.timeScale = 1;
        }
    }
}
