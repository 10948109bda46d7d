/*
 * Fills one row of the weapon picker from a Weapon, or from null for the "no weapon" row.
 * ShowUsing shows the tick only on the row whose id matches PersistenData.UsingWeapon. A click
 * forwards the row's id to IngameUI, which handles the actual switch.
 */
using UnityEngine;

public class SelectWeaponPrefab : MonoBehaviour
{

    public int connectWeaponID;
    public UISprite sprIcon;
    public UILabel lbName;
    public UILabel lbLevel;

    public GameObject tickicon;

    IngameUI ingameUI;


    public void SetItem(Weapon weaponData, IngameUI ingameUI)
    {
        this.ingameUI = ingameUI;

        if (weaponData != null)
        {

            connectWeaponID = weaponData.id;
            lbName.text = weaponData.itemName;

            sprIcon.spriteName = weaponData.sprName;
            sprIcon.MakePixelPerfect();

            // Icons taller than 35 are scaled toward a height of 35, with the factor capped at
            // 0.5. A height of 100 gives 0.35, while a height of 50 gives 0.7, which is clamped to
            // 0.5. The negative x mirrors the icon horizontally. Icons of height 35 or less keep
            // their current scale.
            if (sprIcon.height > 35)
            {
                float sizeScale = 35f / sprIcon.height;
                sizeScale = Mathf.Clamp(sizeScale, 0, 0.5f);
                sprIcon.transform.localScale = new Vector3(-1, 1, 1) * sizeScale;
            }

            lbLevel.transform.parent.gameObject.SetActive(true);
            // The level is shown one-based, so a Level of 0 displays as 1 after the pack's "level"
            // text.
            lbLevel.text = Game.instance.language.UsingPack["level"].Value + (weaponData.Level + 1);

        }
        else
        {
            // -1 equals the no-weapon value of UsingWeapon, so this row shows the tick when
            // nothing is equipped.
            connectWeaponID = -1;
            lbName.text = Game.instance.language.UsingPack["noweapon"].Value;
            sprIcon.spriteName = "no_weapon_sprite";

            lbLevel.transform.parent.gameObject.SetActive(false);
        }
        transform.localScale = Vector3.one;
        ShowUsing();
    }

    public void ShowUsing()
    {
        if (connectWeaponID == PersistenData.UsingWeapon)
        {
            tickicon.SetActive(true);
        }
        else
        {
            tickicon.SetActive(false);
        }
    }

    public void ClickItem()
    {
        // An ad request is made on every click, before the weapon switch is passed on.
        SDKManager.GetInstance().AdShowRequest_Unity(7, 2001);

        ingameUI.UseWeapon(connectWeaponID);
    }

}
