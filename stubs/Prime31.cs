// Stand-in for Prime31's Google In-App Billing plugin (billing): unpaid, so every purchase fails,
// except one that a test has let through with GoogleIAB.letNextPurchaseSucceed().
using System;
using System.Collections.Generic;

namespace P31RestKit { internal static class Placeholder { } }

namespace Prime31
{
	public class GooglePurchase { public string orderId { get; set; } public string productId { get; set; } }

	public static class GoogleIABManager
	{
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		internal static void Succeeded(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
		internal static void Failed(string message, int response) { purchaseFailedEvent?.Invoke(message, response); }
		internal static void Consumed(GooglePurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
	}

	public static class GoogleIAB
	{
		static bool _letNext;
		static int _orders;
		static Dictionary<string, GooglePurchase> _owned = new Dictionary<string, GooglePurchase>();

		/// <summary>For tests only: lets the next purchase succeed.</summary>
		public static void letNextPurchaseSucceed() { _letNext = true; }

		public static void purchaseProduct(string sku)
		{
			if (!_letNext) { GoogleIABManager.Failed("Billing unavailable: this build takes no payments.", 3); return; }
			_letNext = false;
			var p = new GooglePurchase { orderId = "GPA.0000-0000-0000-" + (++_orders).ToString("D5"), productId = sku };
			_owned[sku] = p;
			GoogleIABManager.Succeeded(p);
		}

		// Consumes an owned purchase of the product; nothing happens for a product that is not owned.
		public static void consumeProduct(string sku)
		{
			GooglePurchase p;
			if (_owned.TryGetValue(sku, out p)) { _owned.Remove(sku); GoogleIABManager.Consumed(p); }
		}
	}
}
