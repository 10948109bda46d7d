/*
 * Drives the menu shop, power-up shop and coin shop through simulated taps and checks coins, owned
 * items, weapon levels and label text against fixed prices. Each test sets PersistenData.Coin
 * first, opens a panel, selects an item through its ShopItemPrefab or ShopCoinPrefab, and then
 * asserts both the saved data and the visible UI. The power-up test also starts an adventure,
 * which shows that shop purchases feed the in-game counters. Every test except the counter test
 * ends with NoExceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Read again on each use, so it always points at the shop panel that currently belongs to the
    /// menu UI.
    /// </summary>
    ShopItemUI Shop => game.menuUI.shopItem;

    static string[] ItemNames()
    {
        // Collects the name label of every live shop row, so the result reflects whichever tab was
        // last filled.
        return Object.FindObjectsOfType<ShopItemPrefab>().Select(i => i.lbName.text).ToArray();
    }

    [Fact]
    public void WeaponShopShowsDetailsSellsUpgradesAndEquips()
    {
        PersistenData.Coin = 5000;
        Tap(game.menuUI.OpenShop);
        Assert.Equal(game.weaponPool.Select(w => w.itemName), ItemNames());
        // Row 1 is the Shotgun, which is not yet owned, so the panel shows its coin price instead
        // of a level.
        Tap(Find<ShopItemPrefab>(1).ClickItem);
        Assert.Equal("Shotgun", Shop.lbName.text);
        Assert.Equal(0.12f, Shop.sprDamage.fillAmount, 3);
        Assert.Equal(0.1f, Shop.sprROF.fillAmount, 3);
        Assert.Equal(0.3f, Shop.sprRecoil.fillAmount, 3);
        Assert.Equal(("[FFFFFFFF]12[-]", "Not unlocked", "600"), (Shop.lbAmmoCount.text, Shop.lbLevel.text, Shop.lbCoin.text));

        // Buying costs 600, so 5000 becomes 4400. The panel then swaps the buy group for the use
        // group.
        Tap(Shop.BuyWithCoin);
        Assert.Equal(4400, PersistenData.Coin);
        Assert.True(PersistenData.checkHasItem("Weapon1"));
        Assert.Equal("1", Shop.lbLevel.text);
        Assert.True(Shop.groupUse.activeSelf && !Shop.groupBuy.activeSelf);
        // One upgrade costs 250 (4400 − 250 = 4150) and adds 3 ammo, so MaxAmmo goes from 12 to
        // 15.
        Tap(Shop.UpgradeWeapon);
        Assert.Equal(4150, PersistenData.Coin);
        Assert.Equal(("[FFFFFFFF]12[-] [00BDFFFF]+3[-]", "2"), (Shop.lbAmmoCount.text, Shop.lbLevel.text));
        Assert.Equal(15, game.weaponPool[1].MaxAmmo);

        Tap(Shop.EquipWeapon);
        Assert.Equal(1, PersistenData.UsingWeapon);
        // Row 2 is not owned, so equipping it leaves the equipped weapon at 1.
        Tap(Find<ShopItemPrefab>(2).ClickItem);
        Tap(Shop.EquipWeapon);
        Assert.Equal(1, PersistenData.UsingWeapon);
        Tap(Find<ShopItemPrefab>(1).ClickItem);
        // Tapping Equip on the weapon that is already equipped unequips it, which gives −1.
        Tap(Shop.EquipWeapon);
        Assert.Equal(-1, PersistenData.UsingWeapon);

        Tap(Shop.HideShop);
        Assert.False(Shop.ShowPanel.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void TooFewCoinsBuyNothingAndGreyTheBuyButton()
    {
        PersistenData.Coin = 140;
        Tap(game.menuUI.OpenShop);
        Tap(Find<ShopItemPrefab>(1).ClickItem);
        UISprite buy = Shop.buttonCoin.GetComponent<UISprite>();
        // 140 is below both the 600 weapon price and the 150 shield price, so the button is grey
        // and no tap spends anything.
        Assert.Equal(Color.grey, buy.color);
        Tap(Shop.BuyWithCoin);
        Tap(Shop.UpgradeWeapon);
        Assert.Equal(140, PersistenData.Coin);
        Assert.False(PersistenData.checkHasItem("Weapon1"));
        Assert.Equal(0, game.weaponPool[1].Level);
        PersistenData.Coin = 1000;
        // The colour follows the coin balance without another tap, so the button refreshes from
        // PersistenData.Coin.
        Assert.NotEqual(Color.grey, buy.color);

        PersistenData.Coin = 140;
        Tap(Shop.ShowPowerUps);
        Tap(Find<ShopItemPrefab>(1).ClickItem);
        Assert.Equal(Color.grey, buy.color);
        Tap(Shop.BuyWithCoin);
        // The failed purchase leaves the count at its starting value of 3.
        Assert.Equal((140, 3), (PersistenData.Coin, PersistenData.ImmoPowerUps));
        PersistenData.Coin = 150;
        Assert.NotEqual(Color.grey, buy.color);
        Tap(Shop.BuyWithCoin);
        Assert.Equal((0, 4), (PersistenData.Coin, PersistenData.ImmoPowerUps));
        NoExceptions();
    }

    [Fact]
    public void UpgradesStopAtLevelNine()
    {
        PersistenData.Coin = 10000;
        Tap(game.menuUI.OpenShop);
        // Eight taps still leave the upgrade group visible; the ninth reaches the cap.
        for (int i = 0; i < 8; i++)
            Tap(Shop.UpgradeWeapon);
        Assert.True(Shop.groupUpgrade.activeSelf);
        Tap(Shop.UpgradeWeapon);
        Assert.Equal(9, game.weaponPool[0].Level);
        // All nine upgrades are charged at 150 each, so 10000 − 1350 = 8650.
        Assert.Equal(10000 - 9 * 150, PersistenData.Coin);
        Assert.Equal(("[FFFFFFFF]30[-] [00BDFFFF]+45[-]", "Maximum level"), (Shop.lbAmmoCount.text, Shop.lbUpgradeDesc.text));
        Assert.False(Shop.groupUpgrade.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void PowerUpBoughtInTheShopIsTheCountTheGameShowsAndSpends()
    {
        PersistenData.Coin = 1000;
        PersistenData.ImmoPowerUps = 0;
        GameObject shieldButton = game.ingameUI.lbPowerUpCount[1].transform.parent.gameObject;
        StartAdventure();
        // With zero shields the in-game shield button is hidden.
        Assert.False(shieldButton.activeSelf);
        Tap(game.ingameUI.ToMenu);

        Tap(game.menuUI.OpenShop);
        Tap(Shop.ShowPowerUps);
        Assert.Equal(new[] { "Heal", "Shield", "Freeze" }, ItemNames());
        Tap(Find<ShopItemPrefab>(1).ClickItem);
        Assert.Equal(("Shield", "0", "150"), (Shop.lbName.text, Shop.lbAmount.text, Shop.lbCoin.text));
        Tap(Shop.BuyWithCoin);
        Assert.Equal((850, 1, "1"), (PersistenData.Coin, PersistenData.ImmoPowerUps, Shop.lbAmount.text));

        Tap(Shop.HideShop);
        StartAdventure();
        Assert.True(shieldButton.activeSelf);
        Assert.Equal("1", game.ingameUI.lbPowerUpCount[1].text);
        // Using the shield spends the only one, which hides its button again.
        Tap(game.playerController.ClickImmortal);
        Assert.Equal((0, false), (PersistenData.ImmoPowerUps, shieldButton.activeSelf));
        NoExceptions();
    }

    [Fact]
    public void OtherTabsAndAdsCreditNothingOnADesktopPlayer()
    {
        PersistenData.Coin = 100;
        Tap(game.menuUI.OpenShop);
        Tap(Find<ShopItemPrefab>(4).ClickItem);
        // Row 4 is sold by in-app purchase, so only that button shows.
        Assert.True(Shop.buttonInapp.activeSelf && !Shop.buttonCoin.activeSelf);
        Tap(Shop.BuyWithInapp);
        Tap(Shop.ShowPlayerData);
        // The selected tab is drawn wider, 275 against 200.
        Assert.Equal((275, 200), (Shop.sprButtonPlayer.width, Shop.sprButtonWeapons.width));
        Tap(Shop.ShowSpecialPacks);
        Tap(Shop.WatchVideoGet250Coins);
        Tap(game.ingameUI.x2Coin);
        EngineLoop.Run(1);
        Assert.Equal(100, PersistenData.Coin);
        // The ad flags are still written as 1 even though no coins arrive.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("jia250"), PlayerPrefs.GetInt("doubleCoin")));
        NoExceptions();
    }

    [Fact]
    public void CoinShopShowsPacksAndCreditsNothingUnpaid()
    {
        ShopCoinUI coins = game.shopcoin;
        Tap(coins.Show);
        Assert.Equal(new[] { "+1000", "+5000", "+12000" }, coins.prefabs.Select(p => p.lbAmount.text));
        Assert.Equal(new[] { "0.99", "3.99", "7.99" }, coins.prefabs.Select(p => p.lbPrice.text));
        Tap(Find<ShopCoinPrefab>(0).ClickItem);
        Tap(Find<ShopCoinPrefab>(2).ClickItem);
        EngineLoop.Run(1);
        Assert.Equal((0, "0"), (PersistenData.Coin, coins.lbCoin.text));
        Tap(coins.Hide);
        Assert.False(coins.ShowPanel.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void CoinCounterStepsTowardsEachChange()
    {
        UILabel counter = game.shopcoin.lbCoin;
        PersistenData.Coin = 300;
        EngineLoop.Step();
        // After one frame the label sits strictly between the old and new values. After a second
        // of frames it reaches the exact balance, in both directions.
        Assert.InRange(int.Parse(counter.text), 1, 299);
        EngineLoop.Run(1);
        Assert.Equal("300", counter.text);
        PersistenData.Coin = 290;
        EngineLoop.Step();
        Assert.InRange(int.Parse(counter.text), 291, 299);
        EngineLoop.Run(1);
        Assert.Equal("290", counter.text);
        PersistenData.Coin = 0;
        EngineLoop.Step();
        Assert.InRange(int.Parse(counter.text), 1, 289);
        EngineLoop.Run(1);
        Assert.Equal("0", counter.text);
    }
}
