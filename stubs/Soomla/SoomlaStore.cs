// Stand-in for Soomla Store (unity3d-store) SoomlaStore: initialization with the game's catalogue; there is no billing service here.
using UnityEngine;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		public static bool Initialized = false;

		/// <summary>
		/// Keeps the catalogue, marks the store initialized and raises OnSoomlaStoreInitialized.
		/// A second call does nothing and returns false.
		/// </summary>
		public static bool Initialize(IStoreAssets storeAssets)
		{
			if (Initialized)
			{
				Debug.LogError("SOOMLA SoomlaStore is already initialized.");
				return false;
			}

			StoreInfo.SetStoreAssets(storeAssets);
			Initialized = true;
			if (StoreEvents.OnSoomlaStoreInitialized != null)
			{
				StoreEvents.OnSoomlaStoreInitialized();
			}
			return true;
		}
	}
}
