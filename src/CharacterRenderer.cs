/*
 * Tints all of the character's lines and sprites, and fades a hit flash back to the base color.
 */
using UnityEngine;

public class CharacterRenderer : MonoBehaviour
{
	public Color baseColor;
	public Color hitColor = Color.white;
	public LineRenderer[] lines;
	public SpriteRenderer[] sprites;
	float hitTime = 0.5f;
	float hitColorReduce = 0.5f;

	private float lerping;
	public void SetColor(Color c, bool init)
	{
		if (init)
			baseColor = c;

		foreach (LineRenderer l in lines)
		{
			l.startColor = c;
			l.endColor = c;
			l.sortingLayerName = "Default";
			l.sortingOrder = 1;
		}

		foreach (SpriteRenderer spr in sprites)
		{
			spr.sortingLayerName = "Default";
			spr.sortingOrder = 1;
			spr.color = c;
		}
	}

	private void Update()
	{
		if(lerping>0)
		{
			lerping -= Time.deltaTime;
			// The blend falls from hitColor to baseColor over hitTime; with 0.25 of 0.5 seconds
			// left it is halfway.
			Color c = Color.Lerp(baseColor, hitColor, lerping / hitTime);
			SetColor(c, false);
		}
	}

	public void FlashColorOnHit()
	{
		lerping = hitTime;
		SetColor(hitColor, false);
	}
}
