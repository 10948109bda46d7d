/*
 * Draws a LineRenderer through the given transforms, with each point's x forced to 0 so the line
 * lies flat in the YZ plane. Start sizes the line and calls Update once, so the points are set
 * before the first frame. Each frame then copies the transforms' current positions again.
 */
using UnityEngine;

public class PartRenderer : MonoBehaviour {

	public Transform[] transforms;
	private LineRenderer line;

	private Material startMat;

	void Start () {
		line = GetComponent<LineRenderer>();
		line.positionCount = transforms.Length;

		startMat = line.sharedMaterial;

		Update();
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < transforms.Length; i++)
		{
			// Only y and z follow the transform, so sideways movement along x never shows in the
			// line.
			line.SetPosition(i, new Vector3(0, transforms[i].position.y, transforms[i].position.z));
		}

		line.enabled = true;
	}
}
