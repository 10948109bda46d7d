/*
 * Gives access to Unity's unscaled time and frame delta, which keep running when Time.timeScale is
 * zero.
 */
using UnityEngine;

public class RealTime : MonoBehaviour {

	public static float time
	{
		get
		{
			return UnityEngine.Time.unscaledTime;
		}
	}

	public static float deltaTime
	{
		get
		{
			return UnityEngine.Time.unscaledDeltaTime;
		}
	}
}
