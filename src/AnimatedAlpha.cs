/*
 * Copies alpha onto a UIWidget and UIPanel on this object every LateUpdate, in edit mode too, so
 * animating the field drives both.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedAlpha : MonoBehaviour
{
	UIWidget mWidget;
	UIPanel mPanel;

	[Range(0f, 1f)] public float alpha = 1f;

	void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		LateUpdate();
	}

	void LateUpdate ()
	{
		if (mWidget != null) mWidget.alpha = alpha;
		if (mPanel != null) mPanel.alpha = alpha;
	}
}
