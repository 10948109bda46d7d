// Stand-in for NGUI's tweeners; they run on unscaled time (RealTime), so they animate while the
// game is paused at timeScale 0.
using UnityEngine;

// PlayForward enables the tweener and runs tweenFactor up to 1 over duration seconds, PlayReverse
// runs it down to 0; each Update applies the factor, and the tweener disables itself at the end.
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f, tweenFactor;
    float direction = 1f;

    public void PlayForward()
    {
        direction = 1f;
        enabled = true;
    }

    public void PlayReverse()
    {
        direction = -1f;
        enabled = true;
    }

    // Back to factor 0, the start of the forward direction, applied at once.
    public void ResetToBeginning()
    {
        tweenFactor = 0f;
        Apply(0f);
    }

    void Update()
    {
        tweenFactor = Mathf.Clamp01(tweenFactor + direction * (duration > 0f ? RealTime.deltaTime / duration : 1f));
        Apply(tweenFactor);
        if (tweenFactor == (direction > 0f ? 1f : 0f)) enabled = false;
    }

    protected abstract void Apply(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void Apply(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void Apply(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;

    protected override void Apply(float factor) => transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
}

// Sets the alpha of the UIWidget or UIPanel on the same object.
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void Apply(float factor)
    {
        float a = Mathf.Lerp(from, to, factor);
        UIWidget widget = GetComponent<UIWidget>();
        UIPanel panel = GetComponent<UIPanel>();
        if (widget != null) widget.alpha = a;
        if (panel != null) panel.alpha = a;
    }
}
