// Stand-in for Soomla Store (unity3d-store) IStoreAssets: the catalogue a game hands to SoomlaStore.Initialize.
namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualGood[] GetGoods();
	}
}
