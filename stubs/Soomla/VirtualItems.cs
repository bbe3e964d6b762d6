// Stand-in for the Soomla Store SDK's virtual items (not rebuilt): currencies, packs, goods and
// categories as StoreGoods defines them. Balances are real and kept in KeyValueStorage; every
// change raises the matching StoreEvents balance event.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public abstract class VirtualItem
	{
		public string ItemId;

		protected VirtualItem(string name, string description, string itemId)
		{
			ItemId = itemId;
		}

		private string BalanceKey
		{
			get { return "soomla.balance." + ItemId; }
		}

		public int GetBalance()
		{
			int balance;
			return int.TryParse(KeyValueStorage.GetValue(BalanceKey), out balance) ? balance : 0;
		}

		/// <summary>Adds to the balance and returns the new balance.</summary>
		public virtual int Give(int amount)
		{
			return SetBalance(GetBalance() + amount);
		}

		/// <summary>Takes from the balance, never below zero, and returns the new balance.</summary>
		public int Take(int amount)
		{
			return SetBalance(Math.Max(0, GetBalance() - amount));
		}

		public int ResetBalance(int balance)
		{
			return SetBalance(balance);
		}

		private int SetBalance(int balance)
		{
			int added = balance - GetBalance();
			KeyValueStorage.SetValue(BalanceKey, balance.ToString(CultureInfo.InvariantCulture));
			BalanceChanged(balance, added);
			return balance;
		}

		protected abstract void BalanceChanged(int balance, int amountAdded);
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId)
			: base(name, description, itemId)
		{
		}

		protected override void BalanceChanged(int balance, int amountAdded)
		{
			StoreEvents.OnCurrencyBalanceChanged(this, balance, amountAdded);
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
			purchaseType.AssociatedItem = this;
		}

		public void Buy(string payload)
		{
			PurchaseType.Buy(payload);
		}
	}

	/// <summary>A pack has no balance of its own: giving it gives its amount of its currency.</summary>
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}

		public override int Give(int amount)
		{
			return StoreInfo.GetItemByItemId(CurrencyItemId).Give(CurrencyAmount * amount);
		}

		protected override void BalanceChanged(int balance, int amountAdded)
		{
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}

		protected override void BalanceChanged(int balance, int amountAdded)
		{
			StoreEvents.OnGoodBalanceChanged(this, balance, amountAdded);
		}
	}

	/// <summary>A good bought once and owned for good: its balance is never more than 1.</summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}

		public override int Give(int amount)
		{
			// Owned once: giving it again changes nothing.
			if (GetBalance() > 0)
				return GetBalance();
			return base.Give(1);
		}
	}

	public class VirtualCategory
	{
		public VirtualCategory(string name, List<string> goodItemIds)
		{
		}
	}
}
