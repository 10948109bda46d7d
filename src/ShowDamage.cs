/*
 * Pops up a floating damage number at the screen position of a hit. Each number is a copy of a
 * sample label that drifts, tilts and fades, then destroys itself.
 */
using UnityEngine;

public class ShowDamage : MonoBehaviour 
{
	[SerializeField]
	private UILabel sampleLabel;
	
	[SerializeField]
	private Vector2 moveAmount;
	
	[SerializeField]
	private float rotateMin, rotateMax;

	[SerializeField]
	private float duration;

    [SerializeField]
    private Camera gameMainCamera;

    public void OnTakeDamage(float damage, bool isHeadshot, Vector3 worldPosition)
    {
        Vector2 position = gameMainCamera.WorldToScreenPoint(worldPosition);
        // Moves the origin from the bottom-left pixel to the screen centre for localPosition. At
        // 1920x1080, a hit at pixel (1000, 600) becomes (40, 60).
        position -= new Vector2(Screen.width / 2, Screen.height / 2);
        Show(Mathf.RoundToInt(damage), isHeadshot, position);
    }

    private void Show(int damage, bool isCritical, Vector2 position)
    {
        UILabel label = Instantiate(sampleLabel, transform);
        label.fontSize = isCritical ? 50 : 30;
        // The number is appended to the sample label's existing text.
        label.text += damage + "";
        label.color = isCritical ? Color.yellow : Color.white;
        
        label.transform.localPosition = position;

        //do the animations
        var tweenPos = label.GetComponent<TweenPosition>();
        tweenPos.from = position;
        // The random X lies between -moveAmount.x and +moveAmount.x, so numbers drift to either
        // side.
        tweenPos.to = position + new Vector2(Random.Range(moveAmount.x, -moveAmount.x), moveAmount.y);
        // Movement takes three quarters of the duration, and rotation and fade take the full
        // duration. The label is destroyed at 1.25 times the duration, so with a duration of 1
        // that is 0.75 s, 1 s and 1.25 s.
        tweenPos.duration = duration * 0.75f;
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();

        var tweenRot = label.GetComponent<TweenRotation>();
        tweenRot.from = Vector3.zero;
        tweenRot.to = new Vector3(0, 0, Random.Range(rotateMin, rotateMax));
        tweenRot.duration = duration;
        tweenRot.ResetToBeginning();
        tweenRot.PlayForward();

        var tweenAlpha = label.GetComponent<TweenAlpha>();
        tweenAlpha.duration = duration;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        Destroy(label.gameObject, duration * 1.25f);
    }
}
