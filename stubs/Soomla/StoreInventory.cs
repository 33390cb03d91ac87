// Stand-in for Soomla Store (unity3d-store) StoreInventory: balances of an unpaid store; BuyItem cannot bill here and buys nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public static class StoreInventory
	{
		private static Dictionary<string, int> mBalances = new Dictionary<string, int>();

		/// <summary>
		/// 0 for every item unless SetItemBalance gave it another value.
		/// </summary>
		public static int GetItemBalance(string itemId)
		{
			int balance;
			if (mBalances.TryGetValue(itemId, out balance))
			{
				return balance;
			}
			return 0;
		}

		/// <summary>
		/// Sets an item's balance. Nothing in the game calls it; only tests do.
		/// </summary>
		public static void SetItemBalance(string itemId, int balance)
		{
			mBalances[itemId] = balance;
		}

		/// <summary>
		/// True only for an item with a positive balance.
		/// </summary>
		public static bool CanAfford(string itemId)
		{
			return GetItemBalance(itemId) > 0;
		}

		/// <summary>
		/// There is no billing service here: nothing is bought, no balance changes and no purchase
		/// event is raised.
		/// </summary>
		public static void BuyItem(string itemId)
		{
			Debug.Log("SOOMLA StoreInventory: no billing service, " + itemId + " not bought.");
		}
	}
}
