// Stand-in for Soomla Store (unity3d-store) PurchaseType, PurchaseWithMarket and MarketItem: how a good is paid for and its market price.
namespace Soomla.Store
{
	public abstract class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}
	}

	public class MarketItem
	{
		public double Price;
		// Filled by the market's price query in the SDK; no market answers here, so it stays empty.
		public string MarketPriceAndCurrency = string.Empty;

		public MarketItem(string productId, double price)
		{
			Price = price;
		}
	}
}
