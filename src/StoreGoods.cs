/*
 * Defines the store catalogue as an IStoreAssets implementation. It holds four virtual currencies,
 * three StarCoin packs bought through the market, one lifetime premium good, and one category with
 * no items. The static fields are built once, and each Get method returns a new array of them.
 * Other scripts compare currency event arguments against these static fields, for example
 * StoreGoods.Stamina.
 */
using System.Collections.Generic;
using Soomla.Store;

public class StoreGoods : IStoreAssets {

	/// <summary>
	/// These item ids match the item id strings passed to the currency constructors below.
	/// </summary>
	public const string STAMINA_CURRENCY_ITEM_ID = "CurrencyStamina";
	public const string STAMINA_TIME_CURRENCY_ITEM_ID = "CurrencyStaminaTime";
	public const string SOLARCOIN_CURRENCY_ITEM_ID = "CurrencySolarcoin";
	public const string STARCOIN_CURRENCY_ITEM_ID = "CurrencyStarcoin";

	// consumables
	public const string TWENTY_STARCOINS_PACK_PRODUCT_ID = "currency_pack_starcoins_20";
	public const string FIFTY_STARCOINS_PACK_PRODUCT_ID = "currency_pack_starcoins_50";
	public const string HUNDREDFIFTY_STARCOINS_PACK_PRODUCT_ID = "currency_pack_starcoins_150";

	// lifetimes
	public const string PREMIUM_VERSION_PRODUCT_ID = "premium_version";

	//////////////////////////////////////////////////	
	// currencies
	//////////////////////////////////////////////////
	public static VirtualCurrency Stamina = new VirtualCurrency(
		"Stamina",								// name
		"Energy consumed when starting a level",// description
		"CurrencyStamina"						// item id
		);
	public static VirtualCurrency SolarCoins = new VirtualCurrency(
		"SolarCoin",							// name
		"Regular currency earned plenty from levels",			// description
		"CurrencySolarcoin"						// item id
		);
	public static VirtualCurrency StarCoins = new VirtualCurrency(
		"StarCoin",								// name
		"Rare currency obtained with real money",// description
		"CurrencyStarcoin"						// item id
		);
	/// <summary>
	/// Per its description, this currency's balance holds a time in seconds rather than an amount
	/// to spend.
	/// </summary>
	public static VirtualCurrency StaminaTime = new VirtualCurrency(
		"StaminaTime",							// name
		"Time when stamina generation was started - seconds from 1.1.2000 00:00",// description
		"CurrencyStaminaTime"					// item id
		);
	//////////////////////////////////////////////////
	// consumables
	//////////////////////////////////////////////////
	public static VirtualCurrencyPack TWENTY_STARCOINS_PACK = new VirtualCurrencyPack(
		"20 StarCoins",							// name
		"20 pieces of the more rare currency", 	// description
		"starcoins_20",							// item id
		20,										// amount
		"CurrencyStarcoin",						// currency item id
		new PurchaseWithMarket(TWENTY_STARCOINS_PACK_PRODUCT_ID, 0.5)
		);
	/// <summary>
	/// Each pack adds its amount to the currency named by its currency item id, here the StarCoin
	/// id, at the market price given.
	/// </summary>
	public static VirtualCurrencyPack FIFTY_STARCOINS_PACK = new VirtualCurrencyPack(
		"50 StarCoins",							// name
		"50 pieces of the more rare currency", 	// description
		"starcoins_50",							// item id
		50,										// amount
		"CurrencyStarcoin",						// currency item id
		new PurchaseWithMarket(FIFTY_STARCOINS_PACK_PRODUCT_ID, 0.9)
		);
	public static VirtualCurrencyPack HUNDREDFIFTY_STARCOINS_PACK = new VirtualCurrencyPack(
		"150 StarCoins",						// name
		"150 pieces of the more rare currency", // description
		"starcoins_150",						// item id
		150,									// amount
		"CurrencyStarcoin",						// currency item id
		new PurchaseWithMarket(HUNDREDFIFTY_STARCOINS_PACK_PRODUCT_ID, 1.49)
		);
	//////////////////////////////////////////////////
	// categorize the virtual goods
	//////////////////////////////////////////////////
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
		"General", new List<string>(){}
		);
	//////////////////////////////////////////////////
	// lifetimes
	//////////////////////////////////////////////////
	public static VirtualGood PREMIUM_VERSION = new LifetimeVG(
		"Premium version",						// name
		"Unlimited Stamina, Free levels",		// description
		"premium_version",						// item id
		new PurchaseWithMarket(PREMIUM_VERSION_PRODUCT_ID, 3.99)
		);
	
	/// <summary>
	/// Returns a fixed version number for this catalogue.
	/// </summary>
	public int GetVersion()
	{
		return 7;
	}

	public VirtualCurrency[] GetCurrencies()
	{
		// StaminaTime is listed alongside the spendable currencies, so it has a balance like them.
		return new VirtualCurrency[]{Stamina, SolarCoins, StarCoins, StaminaTime};
	}
	
	public VirtualGood[] GetGoods()
	{
		// Only the premium good is returned here; the StarCoin packs come from GetCurrencyPacks
		// instead.
		return new VirtualGood[]{PREMIUM_VERSION};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return new VirtualCurrencyPack[]{TWENTY_STARCOINS_PACK, FIFTY_STARCOINS_PACK, HUNDREDFIFTY_STARCOINS_PACK};
	}
	
	public VirtualCategory[] GetCategories()
	{
		// The single category has an empty item list.
		return new VirtualCategory[]{GENERAL_CATEGORY};
	}
}
