/*
 * Buys coin products through Prime31's Google billing plugin and reports each outcome to
 * StoreCoinFinishedEvent listeners. PurchaseSku remembers the lowercase product id and starts the
 * purchase; a successful purchase is consumed at once, and the success event is raised only after
 * the consume succeeds.
 */
using System;
using Prime31;

/// <summary>
/// Coin purchases through Google's in-app billing: a purchase is consumed, then reported by
/// StoreCoinFinishedEvent with response {1, 0}; a failure is reported with {0, its response code}.
/// </summary>
public class IABManager : MonoSingleton<IABManager>
{
	public enum ProductId
	{
		Coin_1,
		Coin_2,
		Coin_3,
		Coin_4,
		Coin_5
	}

	public static event Action<int[], string, string, string> StoreCoinFinishedEvent;

	private string _sku;

	/// <summary>
	/// Handlers are attached while the component is enabled and detached when it is disabled, so a
	/// disabled instance gets no billing events.
	/// </summary>
	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
	}

	public void PurchaseSku(ProductId productId)
	{
		// The enum name in lowercase: Coin_3 becomes "coin_3".
		_sku = productId.ToString().ToLower();
		GoogleIAB.purchaseProduct(_sku);
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		GoogleIAB.consumeProduct(purchase.productId);
	}

	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		if (StoreCoinFinishedEvent != null)
			StoreCoinFinishedEvent(new int[] { 1, 0 }, purchase.orderId, purchase.productId, "success");
	}

	void purchaseFailedEvent(string message, int response)
	{
		if (StoreCoinFinishedEvent != null)
			StoreCoinFinishedEvent(new int[] { 0, response }, string.Empty, _sku, message);
	}
}
