// Stand-in for the Soomla Store SDK (not rebuilt): the store's registry, its events and the
// market purchase type. The market is billing, which can't be had here: it answers unpaid, so a
// market purchase changes nothing, unless a test sets SoomlaStore.MarketAnswersPaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		/// <summary>Only tests set this: true makes the market answer every purchase as paid.</summary>
		public static bool MarketAnswersPaid;

		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.SetStoreAssets(storeAssets);
		}

		/// <summary>The billing service can't be reached here, so starting or stopping it does nothing.</summary>
		public static void StartIabServiceInBg()
		{
		}

		public static void StopIabServiceInBg()
		{
		}
	}

	public static class StoreInfo
	{
		private static readonly Dictionary<string, VirtualItem> itemsById = new Dictionary<string, VirtualItem>();
		private static readonly Dictionary<string, PurchasableVirtualItem> itemsByProductId = new Dictionary<string, PurchasableVirtualItem>();

		public static void SetStoreAssets(IStoreAssets assets)
		{
			itemsById.Clear();
			itemsByProductId.Clear();
			foreach (VirtualCurrency currency in assets.GetCurrencies())
				itemsById[currency.ItemId] = currency;
			var purchasables = new List<PurchasableVirtualItem>(assets.GetGoods());
			purchasables.AddRange(assets.GetCurrencyPacks());
			foreach (PurchasableVirtualItem item in purchasables)
			{
				itemsById[item.ItemId] = item;
				PurchaseWithMarket market = item.PurchaseType as PurchaseWithMarket;
				if (market != null)
					itemsByProductId[market.MarketItem.ProductId] = item;
			}
		}

		public static VirtualItem GetItemByItemId(string itemId)
		{
			VirtualItem item;
			if (!itemsById.TryGetValue(itemId, out item))
				throw new VirtualItemNotFoundException("ItemId", itemId);
			return item;
		}

		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
		{
			PurchasableVirtualItem item;
			if (!itemsByProductId.TryGetValue(productId, out item))
				throw new VirtualItemNotFoundException("ProductId", productId);
			return item;
		}
	}

	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string lookupBy, string lookupVal)
			: base("Virtual item was not found when searching with " + lookupBy + "=" + lookupVal)
		{
		}
	}

	public static class StoreEvents
	{
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		/// <summary>The market never answers a refresh here, so nothing raises this.</summary>
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
	}

	public abstract class PurchaseType
	{
		public PurchasableVirtualItem AssociatedItem;

		public abstract void Buy(string payload);
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}

		/// <summary>
		/// Unpaid (the default) changes nothing. Paid gives the item (a pack gives its currency) and
		/// raises OnMarketPurchase.
		/// </summary>
		public override void Buy(string payload)
		{
			if (!SoomlaStore.MarketAnswersPaid)
			{
				Debug.Log("Soomla: market purchase of " + MarketItem.ProductId + " not paid");
				return;
			}
			AssociatedItem.Give(1);
			// A paid answer carries the market's receipt of the purchase and its currency.
			MarketItem.MarketCurrencyCode = "USD";
			string receipt = "{\"productId\":\"" + MarketItem.ProductId + "\",\"developerPayload\":\"" + payload + "\"}";
			StoreEvents.OnMarketPurchase(AssociatedItem, payload, new Dictionary<string, string> {
				{ "originalJson", receipt }, { "signature", Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(receipt))) } });
		}
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
		/// <summary>The market's local currency code; empty until the market answers a purchase as paid.</summary>
		public string MarketCurrencyCode = string.Empty;

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}

		/// <summary>The asset's own price: the market, which would add its local currency, never answered.</summary>
		public string MarketPriceAndCurrency
		{
			get { return Price.ToString("0.00", CultureInfo.InvariantCulture); }
		}
	}
}
