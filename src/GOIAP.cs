/*
 * Declares the purchase entry points: initialize purchasing, buy a product by id with a completion
 * UnityEvent, and restore purchases.
 */
using UnityEngine;
using UnityEngine.Events;

public class GOIAP : MonoBehaviour {

    UnityEvent onPurchaseCompleted;

    void Start()
    {
    }

    public void InitializePurchasing()
    {
    }

    public void BuyProduct(string productId, UnityEvent onPurchaseCompleted)
    {
    }

    public void RestorePurchases()
    {
    }
}
