/*
 * Shows the market price of the premium version and lets the player buy it or, once it is owned,
 * switch premium mode on and off. Awake hides the panel, sets the button, toggle and checkmark
 * from the stored balance and premium flag, and subscribes to balance changes, which OnDestroy
 * removes. A purchase or a free grant raises that balance event, and its handler reveals the
 * toggle and disables the buy button.
 */
using UnityEngine;
using UnityEngine.UI;

using Soomla.Store;

public class BuyPremiumScreen : MonoBehaviour
{
    [SerializeField]
    private Text premiumPriceText;
    [SerializeField]
    private Toggle premiumModeToggle;
    [SerializeField]
    private Button buyPremiumButton;
    [SerializeField]
    private GameObject premiumCheckmark;

    void Awake()
    {
        gameObject.SetActive(false);
        premiumModeToggle.gameObject.SetActive(false);
        premiumCheckmark.SetActive(Stamina.IsPremiumMode);
        // A positive balance means premium is already owned, so buying is disabled and the mode
        // toggle is offered.
        if (StoreGoods.PREMIUM_VERSION.GetBalance() > 0)
        {
            buyPremiumButton.interactable = false;
            premiumModeToggle.gameObject.SetActive(true);
            premiumModeToggle.isOn = Stamina.IsPremiumMode;
        }

        StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;

        PurchasableVirtualItem p = StoreInfo.GetPurchasableItemWithProductId("premium_version");
        // The cast requires the item to be sold through the market; any other purchase type throws
        // here.
        premiumPriceText.text = ((PurchaseWithMarket)p.PurchaseType).MarketItem.MarketPriceAndCurrency;
    }

    void OnDestroy()
    {
        StoreEvents.OnGoodBalanceChanged -= OnGoodBalanceChanged;
    }

    public void OnBuyPremiumButtonClicked()
    {
        StoreGoods.PREMIUM_VERSION.Buy("Premium version purchased");
    }

    void OnGoodBalanceChanged(VirtualGood good, int balanceAfter, int amountAdded)
    {
        // Only additions of the premium good react; removals and other goods are ignored.
        if (good.ItemId == "premium_version" && amountAdded > 0)
        {
            premiumModeToggle.gameObject.SetActive(true);
            premiumModeToggle.isOn = true;
            buyPremiumButton.interactable = false;
        }
    }

    public void OnPremiumModeToggled(bool value)
    {
        Stamina.IsPremiumMode = value;
        premiumCheckmark.SetActive(value);
    }

    public void GrantPremiumForFree()
    {
        StoreGoods.PREMIUM_VERSION.Give(1);
    }
}
