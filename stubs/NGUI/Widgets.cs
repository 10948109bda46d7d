// Stand-in for NGUI's widgets and layout (UIWidget, UILabel, UISprite, UI2DSprite, UIPanel, UIGrid,
// UIScrollView, UICenterOnChild); they hold state and place transforms, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100, height = 100;

    public float alpha { get => color.a; set => color.a = value; }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize;
}

public class UISprite : UIWidget
{
    public string spriteName;
    [SerializeField] float fill = 1f;

    public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

    // The host's blank placeholder sprites have no pixel size to take, so the widget keeps its
    // width and height, which are whole numbers already.
    public void MakePixelPerfect() { }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

// Reposition lays the active children out in child order at (i * cellWidth, -i * cellHeight): a
// row by default, a column when cellWidth is 0 and cellHeight is not.
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f, cellHeight;

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(i * cellWidth, -i * cellHeight, child.localPosition.z);
            i++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 start;

    void Awake() => start = transform.localPosition;

    // Back to the local position the view had in Awake.
    public void ResetPosition() => transform.localPosition = start;
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;

    // Moves the target's parent so that the target's local x and y sit at 0.
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        Transform p = target.parent;
        if (p == null) return;
        Vector3 t = Vector3.Scale(p.localScale, target.localPosition);
        p.localPosition = new Vector3(-t.x, -t.y, p.localPosition.z);
    }
}
