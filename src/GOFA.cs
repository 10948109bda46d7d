using UnityEngine;

public class GOFA : MonoBehaviour {

	public GOFA() {}

    // Use this for initialization
    void Start () {

    }
	
}
