// Stand-in for Soomla Store (unity3d-store) StoreInfo: the catalogue given to SoomlaStore.Initialize.
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class StoreInfo
	{
		public static List<VirtualGood> Goods = new List<VirtualGood>();

		public static void SetStoreAssets(IStoreAssets storeAssets)
		{
			Goods = new List<VirtualGood>(storeAssets.GetGoods());
		}
	}
}
