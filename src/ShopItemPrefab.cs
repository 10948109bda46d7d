/*
 * Shows one shop entry (a weapon or a power-up) in the grid, with name, icon and tint, and
 * remembers which of the two it shows. Clicking it asks the owning ShopItemUI to show that item's
 * details. The ShopItemUI refreshes every entry's tint through UpdateShowItem after a purchase.
 */
using UnityEngine;

public class ShopItemPrefab : MonoBehaviour
{
    private ShopItemUI shopItemUI;

    public UISprite sprIcon;
    public UILabel lbName;
    public GameObject usingObject;

    [SerializeField]
    private ShopItemType showType;
    private Weapon weaponData;
    private PowerUp powerUpData;

    public void SetItem(ShopItemUI shopItemUI, Weapon weaponData)
    {
        this.showType = ShopItemType.Weapon;
        this.shopItemUI = shopItemUI;
        this.weaponData = weaponData;

        lbName.text = weaponData.itemName;
        sprIcon.spriteName = weaponData.sprName;
        sprIcon.MakePixelPerfect();
        // Tall weapon icons are shrunk to fit 35 pixels and mirrored on X, and the scale is capped
        // at 0.5. For example, height 140 gives 0.25, and height 50 gives 0.7, which is clamped to
        // 0.5. Icons 35 or shorter keep their existing scale.
        if (sprIcon.height > 35)
        {
            float scale = 35f / sprIcon.height;
            scale = Mathf.Clamp(scale, 0, 0.5f);
			sprIcon.transform.localScale = new Vector3(-1f, 1f, 1f) * scale;
        }

        UpdateShowItem();

		transform.localScale = Vector3.one;
        ShowUsing();
    }

    public void ShowUsing()
    {
        usingObject.SetActive(false);
    }

    public void SetItem(ShopItemUI shopItemUI, PowerUp powerUpData)
    {
        this.showType = ShopItemType.PowerUp;
        this.shopItemUI = shopItemUI;
        this.powerUpData = powerUpData;

        lbName.text = powerUpData.itemName;
        sprIcon.spriteName = powerUpData.sprName;
        sprIcon.MakePixelPerfect();
		sprIcon.transform.localScale = Vector3.one * 0.5f;

        UpdateShowItem();
		
		transform.localScale = Vector3.one;
        ShowUsing();
    }

    public void ClickItem()
    {
        switch(showType)
        {
            case ShopItemType.Weapon:
                shopItemUI.ShowItemData(weaponData);
                break;
            case ShopItemType.PowerUp:
                shopItemUI.ShowItemData(powerUpData);
                break;
        }
    }

    public void UpdateShowItem()
    {
        switch(showType)
        {
            case ShopItemType.Weapon:
                // Weapons are drawn as black silhouettes: fully opaque once owned, and at alpha
                // 120/255 (about 0.47) while still locked.
                bool unlocked = PersistenData.checkHasItem(weaponData.PrefKey);
                sprIcon.color = unlocked ? Color.black : new Color(0, 0, 0, 120f/255f);
                break;
            case ShopItemType.PowerUp:
                sprIcon.color = Color.white;
                break;
        }
    }
}
