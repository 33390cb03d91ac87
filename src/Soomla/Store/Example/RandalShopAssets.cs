using UnityEngine;
using System.Collections.Generic; // List
using Soomla.Store;


namespace Soomla.Store.Example
{
    /// <summary>
    /// This class defines our game's economy, which includes virtual goods and currencies.
    /// 
    /// The GameEconomy class get's loaded into the SOOMLA store, giving it knowledge of the
    /// game's economy. Using the VirtualGood and VirtualCurrency definitions, SOOMLA will 
    /// be able to provide a balance for each of these items, give/take these items, and 
    /// determine if a user has enough of an item to make a given transaction. The store
    /// will also allow the user to purchase items.
    /// </summary>
    public class RandalShopAssets : IStoreAssets
    {
        /// <summary>
        /// Must equal the item id given to RING_CURRENCY below and the currency id used by
        /// TENMUFF_PACK; the store matches these by string.
        /// </summary>
        public const string RING_CURRENCY_ITEM_ID = "currency_ring";

        /// <summary>
        /// Each id must match the item id and market product id written as literals in the matching
        /// good below, and is also listed in GENERAL_CATEGORY.
        /// </summary>
        public const string EPISODE2_ITEM_ID = "episode2";
        public const string EPISODE3_ITEM_ID = "episode3";
        public const string EPISODE4_ITEM_ID = "episode4";
        public const string EPISODE5_ITEM_ID = "episode5";
        public const string EPISODE6_ITEM_ID = "episode6";
        public const string EPISODE7_ITEM_ID = "episode7";
        public const string ALL_EPISODES_ITEM_ID = "all_episodes";
        public const string ALL_EPISODES_4_ITEM_ID = "all_episodes_4";
        public const string ALL_EPISODES_5_ITEM_ID = "all_episodes_5";
        public const string ALL_EPISODES_6_ITEM_ID = "all_episodes_6";

        /// <summary>
        /// The literal item id repeats RING_CURRENCY_ITEM_ID, so the two must be kept equal.
        /// </summary>
        public static VirtualCurrency RING_CURRENCY = new VirtualCurrency(
            "Rings",                               // name
            "Currency",  // description
            "currency_ring"                                   // item id
            );

        // Recompensa: compleatr capítulo
        public static VirtualGood EPISODE2 = new LifetimeVG(
            "Episode 2",                         // name
            "Get access to episode 2",  // description
            "episode2",        // item id
             new PurchaseWithMarket("episode2", 0.99));        // the way this virtual good is purchased

        // Recompensa: matar a Cap. Sharko
        public static VirtualGood EPISODE3 = new LifetimeVG(
            "Episode 3",                         // name
            "Get access to episode 3",  // description
            "episode3",        // item id
            new PurchaseWithMarket("episode3", 0.99));        // the way this virtual good is purchased

        // Recompensa: Rescatar a Bananito
        public static VirtualGood EPISODE4 = new LifetimeVG(
            "Episode 4",                         // name
            "Get access to episode 4",  // description
            "episode4",        // item id
            new PurchaseWithMarket("episode4", 0.99));        // the way this virtual good is purchased

        // Recompensa: matar al que siga con vida de los malos de la escalera de incendios 
        public static VirtualGood EPISODE5 = new LifetimeVG(
            "Episode 5",                         // name
            "Get access to episode 5",  // description
            "episode5",        // item id
            new PurchaseWithMarket("episode5", 0.99));        // the way this virtual good is purchased

        // Recompensa: lograr escapar de la cárcel
        public static VirtualGood EPISODE6 = new LifetimeVG(
            "Episode 6",                         // name
            "Get access to episode 6",  // description
            "episode6",        // item id
            new PurchaseWithMarket("episode6", 0.99));        // the way this virtual good is purchased

        // Compleatr todo el juego
        public static VirtualGood EPISODE7 = new LifetimeVG(
            "Episode 7",                         // name
            "Get access to episode 7",  // description
            "episode7",        // item id
            new PurchaseWithMarket("episode7", 0.99));        // the way this virtual good is purchased

        // Comprar todo el Juego
        public static VirtualGood FULL_GAME = new LifetimeVG(
            "All episodes",                         // name
            "Get access to the whole game",  // description
            "all_episodes",        // item id
            new PurchaseWithMarket("all_episodes", 3.99));        // the way this virtual good is purchased

        /// <summary>
        /// Partial bundles cover the game from a later episode on, and each is priced lower the
        /// later it starts: 3.99 from the start, 3.25 from 4, 2.49 from 5, 1.59 from 6.
        /// </summary>
        public static VirtualGood FULL_GAME_4 = new LifetimeVG(
            "All episodes 4",                         // name
            "Get access to the whole game from 4",  // description
            "all_episodes_4",        // item id
            new PurchaseWithMarket("all_episodes_4", 3.25));        // the way this virtual good is purchased

        public static VirtualGood FULL_GAME_5 = new LifetimeVG(
            "All episodes 5",                         // name
            "Get access to the whole game from 5",  // description
            "all_episodes_5",        // item id
            new PurchaseWithMarket("all_episodes_5", 2.49));        // the way this virtual good is purchased

        public static VirtualGood FULL_GAME_6 = new LifetimeVG(
            "All episodes 6",                         // name
            "Get access to the whole game from 6",  // description
            "all_episodes_6",        // item id
            new PurchaseWithMarket("all_episodes_6", 1.59));        // the way this virtual good is purchased

        /// <summary>
        /// Adds 10 units of the currency named by RING_CURRENCY_ITEM_ID; that id must be one
        /// returned by GetCurrencies. Its market product id differs from its item id.
        /// </summary>
        public static VirtualCurrencyPack TENMUFF_PACK = new VirtualCurrencyPack(
            "10 Muffins",                                           // name
            "Test refund of an item",                               // description
            "muffins_10",                                           // item id
            10,                                                // number of currencies in the pack
            RING_CURRENCY_ITEM_ID,                                    	   // the currency associated with this pack
            new PurchaseWithMarket("DummyPack", 0.99));            // purchase with market item!

        /// <summary>
        /// Lists goods only by item id, so every id here must belong to a good returned by
        /// GetGoods.
        /// </summary>
        public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
        "General", new List<string>(new string[] {  EPISODE2_ITEM_ID , EPISODE3_ITEM_ID, EPISODE4_ITEM_ID,
            EPISODE5_ITEM_ID, EPISODE6_ITEM_ID, EPISODE7_ITEM_ID,
            ALL_EPISODES_ITEM_ID, ALL_EPISODES_4_ITEM_ID, ALL_EPISODES_5_ITEM_ID, ALL_EPISODES_6_ITEM_ID}));

        public int GetVersion() {
            return 0;
        }

        public VirtualCurrency[] GetCurrencies() {
            return new VirtualCurrency[] { RING_CURRENCY };
        }

        /// <summary>
        /// Every good the category or the store screen refers to has to appear in this array.
        /// </summary>
        public VirtualGood[] GetGoods() {
            return new VirtualGood[]
            {EPISODE2, EPISODE3, EPISODE4,
            EPISODE5, EPISODE6, EPISODE7,
            FULL_GAME, FULL_GAME_4, FULL_GAME_5, FULL_GAME_6}; ;
        }

        public VirtualCurrencyPack[] GetCurrencyPacks() {
            return new VirtualCurrencyPack[] { TENMUFF_PACK };
        }

        public VirtualCategory[] GetCategories() {
            return new VirtualCategory[] { GENERAL_CATEGORY };
        }
    }
}
