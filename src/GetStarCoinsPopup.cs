/*
 * Shows localized prices for three StarCoins packs and starts a purchase when a pack button is
 * pressed. Awake hides the popup, subscribes to market refresh completion and fills the prices
 * once right away; OnDestroy unsubscribes. Prices are read from the store's item info, not from
 * the refreshed item list.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using Soomla.Store;

public class GetStarCoinsPopup : MonoBehaviour
{
    [SerializeField]
    private Text price1Text;
    [SerializeField]
    private Text price2Text;
    [SerializeField]
    private Text price3Text;

    void Awake()
    {
        gameObject.SetActive(false);
        StoreEvents.OnMarketItemsRefreshFinished += OnMarketRefreshFinished;
        // Passing null works because the handler never reads its items argument.
        OnMarketRefreshFinished(null);
    }

    void OnDestroy()
    {
        StoreEvents.OnMarketItemsRefreshFinished -= OnMarketRefreshFinished;
    }

    /// <summary>
    /// The amount selects the pack: 20 and 50 buy store goods, 150 goes through a Seeds in-app
    /// message, and any other value does nothing.
    /// </summary>
    public void OnGetStarCoinsButtonClicked(int amount)
    {
        if (amount == 20)
        {
            StoreGoods.TWENTY_STARCOINS_PACK.Buy("20StarCoins pack purchased");
        }
        else if (amount == 50)
        {
            StoreGoods.FIFTY_STARCOINS_PACK.Buy("50StarCoins pack purchased");
        }
        else if (amount == 150)
        {
            // The message is shown if it has already loaded; otherwise it is requested, so a
            // second press is needed to show it.
            if (Seeds.Instance.IsInAppMessageLoaded)
            {
                Seeds.Instance.ShowInAppMessage();
            }
            else
            {
                Seeds.Instance.RequestInAppMessage();
            }
        }
    }

    public void OnGetFreeStarCoinsButtonClicked(int amount = 1)
    {
        // Grants StarCoins directly without any purchase, one by default.
        StoreGoods.StarCoins.Give(amount);
    }

    void OnMarketRefreshFinished(List<MarketItem> items)
    {
        PurchasableVirtualItem p = StoreInfo.GetPurchasableItemWithProductId("currency_pack_starcoins_20");
        price1Text.text = ((PurchaseWithMarket)p.PurchaseType).MarketItem.MarketPriceAndCurrency;

        p = StoreInfo.GetPurchasableItemWithProductId("currency_pack_starcoins_50");
        price2Text.text = ((PurchaseWithMarket)p.PurchaseType).MarketItem.MarketPriceAndCurrency;

        p = StoreInfo.GetPurchasableItemWithProductId("currency_pack_starcoins_150");
        price3Text.text = ((PurchaseWithMarket)p.PurchaseType).MarketItem.MarketPriceAndCurrency;
    }
}
