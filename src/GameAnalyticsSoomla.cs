/*
 * Reports store purchases to analytics. While this component exists it listens for market
 * purchases and sends each to Seeds as an IAP event. On Android, when the purchase carries a
 * receipt and signature, it also sends a Google Play business event to GameAnalytics.
 */
using System.Collections.Generic;
using Soomla.Store;
using GameAnalyticsSDK;
using UnityEngine;

public class GameAnalyticsSoomla : MonoBehaviour {
    
    void Start () {
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
    }

    /// <summary>
    /// Unsubscribing here pairs with Start, so recreating the component does not stack extra
    /// handlers on the static event.
    /// </summary>
    void OnDestroy () {
        StoreEvents.OnMarketPurchase -= OnMarketPurchase;
    }

    static void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string,string> extra)
    {
        PurchaseWithMarket purchaseType = pvi.PurchaseType as PurchaseWithMarket;
        // Only purchases made with real money have a MarketItem, so every other purchase type is
        // ignored.
        if (purchaseType == null)
        {
            return;
        }

        MarketItem item = purchaseType.MarketItem;

        if (pvi.ItemId == "starcoins_150")
        {
            Seeds.Instance.RecordSeedsIAPEvent(pvi.ItemId, item.Price * 100);          
        } else
        {
            Seeds.Instance.RecordIAPEvent(pvi.ItemId, item.Price * 100);          
        }

        string googlePlayReceipt;    // Used on google only
        string purchaseSignature;    // Used on google only.

        if (Application.platform == RuntimePlatform.Android && extra.TryGetValue("originalJson", out googlePlayReceipt) && extra.TryGetValue("signature", out purchaseSignature))
        {
            // Price is scaled by 100 and rounded, e.g. 1.99 is sent as 199; the item type is
            // "premium" for premium_version and "starcoins" otherwise.
            GameAnalytics.NewBusinessEventGooglePlay(item.MarketCurrencyCode, (int)System.Math.Round(item.Price * 100), pvi.ItemId == "premium_version" ? "premium" : "starcoins", pvi.ItemId, string.Empty, googlePlayReceipt, purchaseSignature);
        }
    }
}
