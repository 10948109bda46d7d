/*
 * Runs the coin shop panel and its animated coin counter. Awake subscribes to coin changes, and
 * each change sets a step size that Update uses to move the shown number toward the stored total
 * frame by frame. Start shows the current total and pairs each data entry with the prefab at the
 * same index. Purchases go through GOIAP with a completion event supplied by the pack button.
 */
using UnityEngine;

public class ShopCoinUI : GameUI {

	public UILabel lbCoin;
	public InappCoinData[] data;
	public ShopCoinPrefab[] prefabs;
    public GameObject coinTopRight;

	public TweenScale tweener;

	int currentCoinShow;
	int currentAdd;

	/// <summary>
	/// The subscription is undone in OnDestroy, so the static callback does not keep calling a
	/// destroyed panel.
	/// </summary>
	void Awake()
	{
		PersistenData.OnCoinChange += OnChangeCoin;
	}

	void OnDestroy()
	{
		PersistenData.OnCoinChange -= OnChangeCoin;
	}

	void Start()
	{
		currentCoinShow = PersistenData.Coin;
		ShowCoin ();
		BindCoinPack ();
	}

	public void Show() {
		base.Show ();
        tweener.ResetToBeginning();
        tweener.PlayForward ();
	}

	void Update()
	{
		// The clamp stops the count at the stored total. For example, from 100 toward 130 with a
		// step of 2, it reaches 130 after 15 frames. When counting down, the stored total is the
		// lower bound instead.
		if (currentCoinShow != PersistenData.Coin)
		{
			if (currentAdd < 0)
				currentCoinShow = Mathf.Clamp(currentCoinShow + currentAdd, PersistenData.Coin, currentCoinShow);
			else 
				currentCoinShow = Mathf.Clamp(currentCoinShow + currentAdd, 0, PersistenData.Coin);
			ShowCoin();
		}
	}

	void OnChangeCoin(int coin)
	{
		// The step is one fifteenth of the gap, truncated toward zero. A gap of 30 gives 2. A gap
		// of 10 gives 0, which is forced to 1 or -1 so the counter still moves.
		currentAdd = (coin - currentCoinShow) / 15;
		if (currentAdd == 0)
			currentAdd = coin > currentCoinShow ? 1 : -1;
	}

	void ShowCoin()
	{
		lbCoin.text = currentCoinShow.ToString("0");
	}

    void BindCoinPack()
    {
        // data must have at least as many entries as prefabs, and entries are paired by index.
        for (int i = 0; i < prefabs.Length; i++)
        {
            prefabs[i].SetItem(data[i].coin,
                               data[i].price,
                               data[i].sku,
                               this);
        }
    }

    public void PurchaseCoin(string sku, UnityEngine.Events.UnityEvent onCompleted) {
        FindObjectOfType<GOIAP>().BuyProduct(sku, onCompleted);
    }
    void OnPurchaseSuccess(string sku) {
        foreach (InappCoinData pack in data)
        {
            if (pack.sku == sku) {
                PersistenData.Coin += pack.coin;
                break;
            }
        }
	}

    /// <summary>
    /// Toggles the separate top-right coin display.
    /// </summary>
    public void ShowCoinTopRight(bool flag)
    {
        coinTopRight.SetActive(flag);
    }
}
