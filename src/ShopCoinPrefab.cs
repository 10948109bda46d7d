/*
 * Represents one coin pack button. SetItem stores the pack's amount, price text, sku and owning
 * panel. A click wraps the coin grant in a UnityEvent and passes it with the sku to
 * ShopCoinUI.PurchaseCoin, which hands both to GOIAP.BuyProduct.
 */
using UnityEngine;

public class ShopCoinPrefab : MonoBehaviour
{

	public UILabel lbAmount;
	public UILabel lbPrice;

    [SerializeField]
    private string inapp_sku;

	ShopCoinUI shopCoinUI;
	int amount;


	public void SetItem(int amount, string price, string sku, ShopCoinUI shopCoinUI)
	{
		this.amount = amount;
		lbAmount.text = "+" + amount.ToString("0");
		lbPrice.text = price;
        this.inapp_sku = sku;

		this.shopCoinUI = shopCoinUI;
	}

	public void ClickItem() {
        UnityEngine.Events.UnityEvent eventListener = new UnityEngine.Events.UnityEvent();
        // Coins are added only when the event is invoked. Setting Coin fires OnCoinChange, which
        // starts the counter animation in ShopCoinUI.
        eventListener.AddListener(() => 
        {
            PersistenData.Coin += amount;
        });

        shopCoinUI.PurchaseCoin(inapp_sku, eventListener);
	}
}
