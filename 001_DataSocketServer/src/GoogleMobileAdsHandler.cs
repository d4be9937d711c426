/*
 * Purchase processor for the mobile ads SDK: it finishes every completed purchase at once and
 * accepts only SKUs in a fixed list.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleMobileAdsHandler : IDefaultInAppPurchaseProcessor
{
	readonly string[] validSkus = new string[]
	{
		"android.test.purchased",
	};
	public void ProcessCompletedInAppPurchase(IInAppPurchaseResult result) {
		result.FinishPurchase();
	}
	
	public bool IsValidPurchase(string sku) {
		// Exact, case-sensitive match against each listed SKU; null or unlisted SKUs return false.
		foreach (string validSku in validSkus) {
			if (sku == validSku) {
				return true;
			}
		}
		return false;
	}
	
	public string AndroidPublicKey {
		get {
			return null;
		}
	}
}
