/*
 * Runs the shop screen with its Player, Weapons and Power-Ups tabs, item grid, detail panel and
 * buy, upgrade and equip buttons. Opening a tab fills the grid with ShopItemPrefab entries from
 * Storage and selects the first. Each entry calls back into ShowItemData, which sets showType and
 * showingWeapon or showingPowerUp. The purchase, upgrade and equip handlers all act on that
 * current selection. Coin changes come in through the PersistenData.OnCoinChange event, which
 * recolours the price buttons while the shop is alive.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemUI : GameUI
{
    public UIGrid grid;
	public UIScrollView scrollView;
    public ShopItemPrefab shopItemPrefab;

    [SerializeField]
    private List<ShopItemPrefab> currentListing;

    private UISprite sprShowing;
    public UISprite spriteIcon, sprButtonPlayer, sprButtonWeapons, sprButtonPowerUps;
    public UILabel lbName, lbHowToUse;
    public UILabel lbCoin;
    public UILabel lbInapp;
    public UIGrid gridBuy;
    public GameObject groupWeapon, groupPowerUp, groupSpecialBundle;
    public GameObject groupBuy, groupUse;
    public GameObject buttonUse, buttonCoin, buttonInapp, buttonUpgrade;
    public UITweener[] tweeners;
    
    [SerializeField]
    private ShopItemType showType;

    private Weapon showingWeapon;
    private PowerUp showingPowerUp;

//Group Weapons
    [Header("Weapons Group")]
    public UISprite sprDamage;
    public UISprite sprROF, sprRecoil;
    public UILabel lbAmmoCount;
	public UILabel lbUpgradePrice;
    public UILabel lbAddUpgrade;
    public UILabel lbUpgradeDesc;
	public UILabel lbLevel;
	public GameObject groupUpgrade;

//Group Power-ups
    [Header("Power-Ups Group")]
    public UILabel lbAmount, lbDesc;
	
//Group Special Pack
	[Header("Special Packs Group")]
	public UILabel lbLongDesc;

	private void Start()
	{
		// The handler is registered in Start and removed in OnDestroy, so the static event does
		// not keep calling into a destroyed shop.
		PersistenData.OnCoinChange += OnCoinChange;
	}

	private void OnDestroy()
	{
		PersistenData.OnCoinChange -= OnCoinChange;
	}

    public void ShowShop()
    {
		// ShowWeapons returns early if the Weapons tab was already the current type, so reopening
		// keeps the earlier listing. The tweeners still replay from the start on every open.
		Show();
        ShowWeapons();
		foreach(var t in tweeners)
		{
			t.ResetToBeginning();
			t.PlayForward();
		}
    }

    public void HideShop()
    {
		SDKManager.GetInstance().AdShowRequest_Unity(7, 2001);
        Hide();
        Game.instance.ShowMenuButtons();
    }

    public void ShowWeapons()
    {
        Show(ShopItemType.Weapon);
    }

    public void ShowPlayerData()
    {
        Show(ShopItemType.Player);
    }

    public void ShowPowerUps()
    {
        Show(ShopItemType.PowerUp);
    }

    public void ShowSpecialPacks()
    {
        Show(ShopItemType.SpecialBundle);
    }

    private void Show(ShopItemType type)
    {
        // Clicking the tab that is already open does nothing, so the grid is not rebuilt.
        if (showType == type)
            return;

        if (currentListing == null)
            currentListing = new List<ShopItemPrefab>();
            
        //reset previous tab button
        if(sprShowing != null)
        {
            // Restores the old tab's button: width 200 and a white label in its first child. The
            // new tab is then widened to 275 with an orange label.
            sprShowing.width = 200;
            sprShowing.transform.GetChild(0).GetComponent<UILabel>().color = Color.white;
        }

        showType = type;
        switch (showType)
        {
            // The Player tab only switches the highlight. The grid and currentListing keep
            // whatever was shown before.
            case ShopItemType.Player:
                sprShowing = sprButtonPlayer;
                break;
            case ShopItemType.Weapon:
                sprShowing = sprButtonWeapons;
                clearGrid();
                foreach (Weapon weapon in Storage.instance.weapons)
                {
                    var item = Instantiate(shopItemPrefab, grid.transform);
                    item.SetItem(this, weapon);
                    currentListing.Add(item);
                }
                break;
            case ShopItemType.PowerUp:
                sprShowing = sprButtonPowerUps;
                clearGrid();
                foreach (PowerUp item in Storage.instance.powerUps)
                {
                    var itemObj = Instantiate(shopItemPrefab, grid.transform);
                    itemObj.SetItem(this, item);
                    currentListing.Add(itemObj);
                }
                break;
        }

        sprShowing.width = 275;
        sprShowing.transform.GetChild(0).GetComponent<UILabel>().color = new Color32(252, 98, 33, 255);

        if (currentListing.Count > 0)
        {
            // Auto-selects the first entry, so the detail panel matches the new list.
            currentListing[0].ClickItem();
        }

        // The delay lets the Destroy calls from clearGrid take effect, since Unity removes objects
        // at the end of the frame. The grid then repositions only the new children.
        Invoke("resetPosition", 0.02f);
    }

    private void clearGrid()
    {
        if (grid.transform.childCount != 0)
        {
            for(int i = grid.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(grid.transform.GetChild(i).gameObject);
            }
            // currentListing is only cleared when the grid had children.
            currentListing.Clear();
        }
    }

	private void resetPosition()
	{
		grid.Reposition();
		scrollView.ResetPosition();
	}

    public void ShowItemData(Weapon weapon)
    {
        showType = ShopItemType.Weapon;
        groupWeapon.SetActive(true);
        groupPowerUp.SetActive(false);
		groupSpecialBundle.SetActive(false);

        showingWeapon = weapon;

        lbName.text = weapon.itemName;

        spriteIcon.spriteName = weapon.sprName;
        spriteIcon.MakePixelPerfect();

		// Stats map to fill bars in the 0 to 1 range. Damage 40 gives 0.4, a shootCooldown of 0.25
		// gives 0.75, and recoilForce 250 gives 0.5.
		sprDamage.fillAmount = weapon.damage / 100f;
		sprROF.fillAmount = 1 - weapon.shootCooldown;
		sprRecoil.fillAmount = weapon.recoilForce / 500f;

        lbAmmoCount.text = "[FFFFFFFF]" + weapon.baseAmmo + "[-]";
        if (weapon.Level > 0)
        {
            // The bracketed hex codes are NGUI colour tags. For example, baseAmmo 30 at Level 2
            // with upgradeAmmo 5 reads "30 +10" with the bonus in blue.
            lbAmmoCount.text += " [00BDFFFF]+" + weapon.Level * weapon.upgradeAmmo + "[-]";
        }

        lbUpgradePrice.text = weapon.priceUpgrade + "";
        lbAddUpgrade.text = Game.instance.language.UsingPack["upgrade"].Value + "\n+" + weapon.upgradeAmmo + " " + Game.instance.language.UsingPack["ammo"].Value;

        if (spriteIcon.height > 70)
        {
			float scale = 70f / spriteIcon.height;
			spriteIcon.transform.localScale = new Vector3(-1f, 1f, 1f) * scale;
        }

		bool found = PersistenData.checkHasItem(weapon.PrefKey);
        
        if (found)
		    lbLevel.text = (weapon.Level + 1) + "";
        else
            lbLevel.text = Game.instance.language.UsingPack["notunlocked"].Value;
        CheckShowItemUnlocked(found);
								
		ShowPrices(weapon.priceCoin, weapon.priceInapp);

		// Level 9 is the last upgrade step, shown as level 10. At that point the upgrade controls
		// are hidden.
		if (weapon.Level >= 9)
		{
			lbUpgradeDesc.color = Color.red;
			lbUpgradeDesc.text = Game.instance.language.UsingPack["maximumlevel"].Value;
			groupUpgrade.SetActive(false);
		}
		else
		{
			lbUpgradeDesc.color = Color.green;		
			lbUpgradeDesc.text = Game.instance.language.UsingPack["youcanupgrade"].Value;
			groupUpgrade.SetActive(true);			
		}
    }

    public void ShowItemData(PowerUp powerUpData)
    {
        showType = ShopItemType.PowerUp;
        groupWeapon.SetActive(false);
        groupPowerUp.SetActive(true);
		groupSpecialBundle.SetActive(false);
        
        showingPowerUp = powerUpData;
        
        lbName.text = powerUpData.itemName;

        spriteIcon.spriteName = powerUpData.sprName;
        spriteIcon.MakePixelPerfect();

        lbAmount.text = powerUpData.Amount + "";
        lbDesc.text = powerUpData.desc;

        ShowNumberPowerUp();

        // Power-ups have no in-app price, so "0" is passed as the label text.
        ShowPrices(powerUpData.price, "0");
    }

	//callback on coin change
	private void OnCoinChange(int coin)
	{
		switch(showType)
		{
			case ShopItemType.Weapon:
				if (showingWeapon != null)
				{
		            // Green when affordable and grey when the price is above the current coins.
		            // The upgrade button uses the same rule with a blue colour.
		            buttonCoin.GetComponent<UISprite>().color = (showingWeapon.priceCoin > PersistenData.Coin) ?
		                Color.grey : new Color(38f / 255f, 147f / 255f, 40f / 255f);
					buttonUpgrade.GetComponent<UISprite>().color = (showingWeapon.priceUpgrade > PersistenData.Coin) ?
		                Color.grey : new Color(38f / 255f, 119f / 255f, 147f / 255f);
				}
                break;
            case ShopItemType.PowerUp:
				if (showingPowerUp != null)
				{
		            buttonCoin.GetComponent<UISprite>().color = (showingPowerUp.price > PersistenData.Coin) ?
		                Color.grey : new Color(38f / 255f, 147f / 255f, 40f / 255f);
				}
                break;
		}

	}

    private void ShowPrices(int coin, string inapp)
    {
        // The coin button shows only for a positive price, and the in-app button only when the
        // coin price is exactly 0. A negative price hides both.
        buttonCoin.SetActive(coin > 0);
        buttonCoin.GetComponent<UISprite>().color = (coin > PersistenData.Coin) ?
            Color.grey : new Color(38f / 255f, 147f / 255f, 40f / 255f);

        buttonInapp.SetActive(coin == 0);
        
        lbCoin.text = coin + "";
        lbInapp.text = inapp;

        gridBuy.Reposition();
    }

	public void BuyWithInapp()
	{
		// Unlocks right away, without changing coins.
		UnlockProcess ();
	}

	public void WatchVideoGet250Coins()
	{		
		// Sets the flag before the ad request is made.
		PlayerPrefs.SetInt("jia250", 1);
		SDKManager.GetInstance().AdShowRequest_Unity(6, 2001);
	}

    public void BuyWithCoin()
    {
        if (showType == ShopItemType.Weapon)
        {
		    // Coins are deducted only when the balance covers the price. Otherwise nothing
		    // happens.
		    if (PersistenData.Coin >= showingWeapon.priceCoin)
		    {				
		        PersistenData.Coin -= showingWeapon.priceCoin;
		        UnlockProcess();
            }
        }
        else
            if (showType == ShopItemType.PowerUp)
                if (PersistenData.Coin >= showingPowerUp.price)
                {
                    PersistenData.Coin -= showingPowerUp.price;
                    UnlockProcess();
                }
    }

    private void UnlockProcess()
    {
        switch(showType)
        {
            case ShopItemType.Weapon:
                // Records the purchase, refreshes every grid tint and the buy/use groups, then
                // re-renders the details.
                PersistenData.addNewPurchaseData(showingWeapon.PrefKey);
                CheckShowItemUnlocked(true);
                ShowItemData(showingWeapon);
                break;
            case ShopItemType.PowerUp:
                // Each power-up purchase adds one to its stored Amount.
                showingPowerUp.Amount++;
                ShowNumberPowerUp();
                break;
        }
    }

    private void CheckShowItemUnlocked(bool unlocked)
    {
        foreach(ShopItemPrefab item in currentListing)
        {
            item.UpdateShowItem();
        }
        
        groupBuy.SetActive(!unlocked);
        groupUse.SetActive(unlocked);
    }

    private void ShowNumberPowerUp()
    {
        // Power-ups stay buyable, so the buy group is always shown for them.
        groupBuy.SetActive(true);
        groupUse.SetActive(false);

        lbAmount.text = showingPowerUp.Amount + "";
    }

    public void UpgradeWeapon()
    {
		if (PersistenData.Coin >= showingWeapon.priceUpgrade)
		{		
			// The Storage entry with the same id is the one that gets upgraded and re-shown. The
			// loop stops at the first match.
			foreach(Weapon weapon in Storage.instance.weapons)
			{
				if (weapon.id == showingWeapon.id)
				{
					PersistenData.Coin -= showingWeapon.priceUpgrade;
					weapon.Level += 1; 
					ShowItemData(weapon);
					break;
				}
			}
		}
    }
	
	public void EquipWeapon()
	{
		if (showType == ShopItemType.Weapon)
		{
            if (PersistenData.UsingWeapon != showingWeapon.id)
            {
                PersistenData.UseWeapon(showingWeapon.id);
            }
            else
            {
                // Equipping the weapon already in use sets the used weapon to -1, so the button
                // toggles.
                PersistenData.UseWeapon(-1);
            }

			ShowItemData(showingWeapon);

            foreach(ShopItemPrefab prefab in currentListing)
            {
                prefab.ShowUsing();
            }
		}	
	}
}
