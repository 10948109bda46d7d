/*
 * Pushes color onto the required UIWidget every LateUpdate, edit mode included, so the field can
 * be animated.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
	UIWidget mWidget;
    public Color color = Color.white;

    void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		LateUpdate();
	}

	void LateUpdate () { mWidget.color = color; }
}
