/*
 * Applies width and height, rounded to whole units, to a UIWidget on this object every LateUpdate,
 * edit mode included.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedWidget : MonoBehaviour
{
	UIWidget mWidget;
	public float width = 1f;
	public float height = 1f;

	void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		LateUpdate();
	}

	void LateUpdate ()
	{
		if (mWidget != null)
		{
			mWidget.width = Mathf.RoundToInt(width);
			mWidget.height = Mathf.RoundToInt(height);
		}
	}
}
