// Stand-in for Soomla Store (unity3d-store) StoreEvents: the store's events that the game subscribes to.
using System;

namespace Soomla.Store
{
	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
	}
}
