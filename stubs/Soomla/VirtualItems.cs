// Stand-in for Soomla Store (unity3d-store) catalogue entities: SoomlaEntity, VirtualItem, PurchasableVirtualItem, VirtualGood, LifetimeVG, VirtualCurrency, VirtualCurrencyPack, VirtualCategory.
using System.Collections.Generic;

namespace Soomla.Store
{
	public class SoomlaEntity
	{
		protected string mID;

		/// <summary>
		/// Name and description are dropped in this stub; Soomla's entity keeps them.
		/// </summary>
		public SoomlaEntity(string name, string description, string id)
		{
			mID = id;
		}

		public string ID
		{
			get { return mID; }
		}
	}

	public class VirtualItem : SoomlaEntity
	{
		public VirtualItem(string name, string description, string itemId)
			: base(name, description, itemId)
		{
		}

		public string ItemId
		{
			get { return mID; }
		}
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		public PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
		}
	}

	public class VirtualGood : PurchasableVirtualItem
	{
		public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	/// <summary>
	/// A good bought once and kept for ever.
	/// </summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId)
			: base(name, description, itemId)
		{
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		/// <summary>
		/// The amount and currency id are ignored here; Soomla's currency pack keeps them.
		/// </summary>
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public class VirtualCategory
	{
		/// <summary>
		/// The name and item ids are ignored here, unlike Soomla's category, which keeps them.
		/// </summary>
		public VirtualCategory(string name, List<string> goodItemIds)
		{
		}
	}
}
