using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Soomla.Store.Example
{
    /// <summary>
    /// Shop shown before episode mNextEpisode. It loads mNextLevelName at once if that episode or a
    /// matching full game is owned; otherwise it shows buttons to buy one of them.
    /// </summary>
    public class BuyEpisodeGUI : MonoBehaviour
    {
        public const int kFirstPurchasedLevel = 2;


        public string mNextLevelName = string.Empty;
        public int mNextEpisode = 0;

        public GUIStyle style;

        public UnityEngine.UI.Text mEpisodeText;
        public UnityEngine.UI.Text mWholeText;
        public UnityEngine.UI.Text mBackToMenuText;
        public UnityEngine.UI.Text mFullGameNoticeText;

        public Canvas mCanvas;

        public GameObject wholeGameButton = null;


        protected Dictionary<string, bool> itemsAffordability;
        protected bool mEnable;
        protected int mActiveItems;

        protected static BuyEpisodeGUI instance = null;

        private void Awake()
        {
        }

        protected bool mpSoomlaStoreInitializedEventRaised = false;

        private void Start()
        {            
            ButtonTextSetup();
            // Subscribed before Initialize, so the event raised during initialization reaches this
            // object.
            StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
          


            StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
            StoreEvents.OnItemPurchased += onItemPurchased;

            if (!SoomlaStore.Initialized)
            {
                try
                {
                    //The initialization performed by RandalShopAssets.cs is performed by script dont use game stuff inside methods from there.
                    SoomlaStore.Initialize(new RandalShopAssets());
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex.ToString());
                    Debug.LogError("Error on store initialization");
                }                
            }


            // Also called directly for the case where the store was already initialized. The flag
            // in the handler stops a second run.
            onSoomlaStoreInitialized();
        }

        
        // This event is raised by assigning in Start "StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;"
        // But the event is also raised when initializing SOOMLA Store.
        public virtual void onSoomlaStoreInitialized()
        {
            // Both the event and the direct call from Start reach here, so only the first call
            // does any work.
            if (mpSoomlaStoreInitializedEventRaised)
            {
                return;
            }
            mpSoomlaStoreInitializedEventRaised = true;
            SetupAffordabilityOfItems();

            if (CheckAndLoadIfLevelIsBought()) 
            { // Remarks: we can only load a new level if that level is bought
                Application.LoadLevel(mNextLevelName);
            }
            // Remarks: if we can't load a new level, we display the shop
            // This is the case when the user hasn't bought anything yet, or the 
            // user has bought everything but the full game
            else 
            {
                mEnable = true;
                // The first Camera found is enabled along with the canvas, so the shop becomes
                // visible only when nothing suitable is owned.
                FindObjectOfType<Camera>().enabled = true;
                mCanvas.enabled = true;

            }
        }

        // This does two things:
        // - Set up the dictionary for one button per virtual good
        // - Affordability check
        protected void SetupAffordabilityOfItems()
        {
            itemsAffordability = new Dictionary<string, bool>();
            foreach (VirtualGood good in StoreInfo.Goods)
            {
                // Dictionary.Add throws on a duplicate good ID.
                itemsAffordability.Add(good.ID, StoreInventory.CanAfford(good.ID));
                // Prices are appended to the texts set by ButtonTextSetup, so this must run after
                // it and only once.
                if (good.ItemId.CompareTo( "episode" + mNextEpisode.ToString() ) == 0 )
                {
                    mEpisodeText.text = mEpisodeText.text + GetButtonString(good);
                }
                else if ( good.ItemId == GetWholeGameString( mNextEpisode ) )
                {
                    mWholeText.text = mWholeText.text + GetButtonString(good);
                }

            }
        }

        // Look into the inventory to see if we have everything we need to load next level.
        // Returns true if the next episode or a valid full game has been bought.
        // If not, the shop will be shown
        protected bool CheckAndLoadIfLevelIsBought()
        {
            // Counts unowned goods seen before the loop returns; an early return leaves the count
            // partial.
            mActiveItems = 0;
            foreach (VirtualGood good in StoreInfo.Goods)
            {
                // Episode bought
                if (good.ItemId.CompareTo("episode" + mNextEpisode.ToString()) == 0
                    && StoreInventory.GetItemBalance(good.ItemId) > 0)
                {
                    return true;
                }
                // Full game bought
				else if (IsValidWholeGameId(good.ItemId,mNextEpisode) &&
					StoreInventory.GetItemBalance(good.ItemId) > 0)
				{
                    return true;
                }
                // Not bought yet
                else if (StoreInventory.GetItemBalance(good.ItemId) <= 0)
                {
                    mActiveItems++;
                }

            }
            return false;
        }

		// Check if a game id is a valid whole-game id, be it "all-episodes" or "all-episodes_X"
		public static bool IsValidWholeGameId(string itemId, int nextEpisode)
		{
			// Matching is by substring, so any id containing "all_episodes" passes this check.
			if (!itemId.Contains ("all_episodes"))
				return false;

			// At this point we know it's either the "all-episodes" id (affordable at all time)
			// or a "all-episodes_X" id.

			// Find the suffix. If it's not there then obviously we can't afford it
			int episodeSuffix = 0;
			// Only the last character is read as the suffix. "all_episodes_5" gives 5, valid for
			// nextEpisode 5 or later; "all_episodes" ends in 's' and is valid for every episode.
			if (!int.TryParse (itemId.Substring (itemId.Length - 1, 1), out episodeSuffix))
				return true;		// Suffix not found, must be just "all-episodes"
			
			// Make sure the episode being considered matches the episode suffix
			return episodeSuffix <= nextEpisode;
		}

        // The currency balance has changed, so
        // we have to update the affordability of the items
        public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
        {
            if (itemsAffordability != null)
            {
                // Keys are copied first because assigning through the indexer while enumerating
                // the dictionary's keys invalidates the enumerator.
                List<string> itemIds = new List<string>(itemsAffordability.Keys);
                foreach (string id in itemIds)
                {
                    itemsAffordability[id] = StoreInventory.CanAfford(id);
                }
            }
        }

        /// <summary>
        /// Any completed purchase loads the next level, whichever item was bought.
        /// </summary>
        public virtual void onItemPurchased(PurchasableVirtualItem item, string something)
        {
            Application.LoadLevel(mNextLevelName);
        }

        public virtual string GetButtonString( VirtualGood vg )
        {

            // vg. id is the same for all languages

            string price = ((PurchaseWithMarket)vg.PurchaseType).MarketItem.MarketPriceAndCurrency;
            // When the market string is empty, the raw price is formatted with two decimals, e.g.
            // 2.5 becomes 2.50.
            if (string.IsNullOrEmpty(price))
            {
                price = ( (PurchaseWithMarket)vg.PurchaseType ).MarketItem.Price.ToString("0.00");
            }
            return " - " + AddEuro( price );
        }

        public static string AddEuro(string price)
        {
            // The euro sign is appended only when the text has no € and its last character is not
            // a digit.
            if (price.Contains("€") || HasCurrency(price))
            {
                return price;
            }
            return price + "€";
        }

        public static bool HasCurrency( string price )
        {
            // price must be non-empty; an empty string makes the index out of range.
            return char.IsNumber(price[price.Length - 1]); //Remarks: It does nor add € if there's an integer in the end, but has €
        }
		
		
        public virtual void BuyEpisode(int  episode)
        {
            // get the virtual goods list: the VirtualGood class contains all the info that you need
            foreach (VirtualGood good in StoreInfo.Goods)
            {
                // Owned goods are skipped, so an item already bought is never bought again here.
                if (StoreInventory.GetItemBalance(good.ItemId) > 0)
                {
                    continue;
                }
                if (good.ItemId.CompareTo("episode" + episode.ToString()) == 0)
                {
                    try
                    {
                        StoreInventory.BuyItem(good.ItemId);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("SOOMLA/UNITY " + e.Message);
                    }
                }
            }
        }

        public virtual void BuyWhole()
        {
            // get the virtual goods list: the VirtualGood class contains all the info that you need
            foreach (VirtualGood good in StoreInfo.Goods)
            {
                if (StoreInventory.GetItemBalance(good.ItemId) > 0)
                {
                    continue;
                }
                // Buys only the full-game item tied to mNextEpisode.
                if (good.ItemId == GetWholeGameString(mNextEpisode))
                {
                    try
                    {
                        StoreInventory.BuyItem(good.ItemId);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("SOOMLA/UNITY " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Maps episodes 3 to 6 to their full-game ids. Any other episode gives an empty string,
        /// which matches no item with a non-empty id.
        /// </summary>
        public static string GetWholeGameString(int episode)
        {
            string wholeGameString = string.Empty;
            switch ( episode )
            {
                case 3:
                    wholeGameString = "all_episodes";
                    break;
                case 4:
                    wholeGameString = "all_episodes_4";
                    break;
                case 5:
                    wholeGameString = "all_episodes_5";
                    break;
                case 6:
                    wholeGameString = "all_episodes_6";
                    break;
                default:
                    wholeGameString = string.Empty;
                    break;
            }
            return wholeGameString;
        }



        public void BackToMenu()
        {
            // The menu kept across levels goes first, so the menu scene's own is the only one.
            global::MenuController.DestroyInstance();
            Application.LoadLevel("MenuTest");
        }
		
		public virtual void JumptoNextLevel()
		{}

        protected void ButtonTextSetup()
        {
            mEpisodeText.text = global::MenuInternationalization.GetPhrase(1138);
            // "%0" in phrase 1138 is replaced by the episode number, e.g. 4.
            mEpisodeText.text = mEpisodeText.text.Replace("%0", mNextEpisode.ToString());

            mBackToMenuText.text = global::MenuInternationalization.GetPhrase(1140);  //" Back to menu ";
            // From episode 7 on, the notice and the full-game button's parent are hidden.
            if (mNextEpisode < 7 ) // Remarks: shows fullgame option until prologue
            {
                mFullGameNoticeText.text = global::MenuInternationalization.GetPhrase( 1141 ); //"Note: the episodes are also purchasable as full game";
                mWholeText.text = global::MenuInternationalization.GetPhrase( 1139 ); //" Full game ";
            }
            else
            {
                mFullGameNoticeText.gameObject.SetActive(false);
                mWholeText.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
