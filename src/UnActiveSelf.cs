/*
 * Deactivates its own GameObject ti seconds after Start, defaulting to 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class UnActiveSelf : MonoBehaviour {
    public float ti = 0.1f;
	void Start () {
        StartCoroutine(wait());
	}
    IEnumerator wait()
    {
        yield return new WaitForSeconds(ti);
        gameObject.SetActive(false);
    }
    void Update () {
		
	}
}
