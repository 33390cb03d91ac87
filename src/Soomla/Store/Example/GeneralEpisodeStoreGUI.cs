using System;
using UnityEngine;
using Soomla.Store;

namespace Soomla.Store.Example{
	/// <summary>
	/// Store screen for the next episode; it calls LevelBought once that episode is already owned
	/// or has just been bought.
	/// </summary>
	public class GeneralEpisodeStoreGUI: BuyEpisodeGUI {

        // Delegado que queremos que se ejecute si el nivel to está comprado
        protected new LevelBoughtDelegate LevelBought;

        public delegate void LevelBoughtDelegate();

        // Use this for initialization
        void Start()
        {
        }

        // Set up the paths and start waiting
        public void Startup(int levelNumber, LevelBoughtDelegate levelBoughtCallback)
        {
            // Next episode to buy if bought
            mNextEpisode = levelNumber;

            // Assigned before the store is touched, because the already-initialized branch below
            // calls the handler, and through it LevelBought, synchronously.
            LevelBought = levelBoughtCallback;

            ButtonTextSetup();

            // When the Soomla shop assets are loaded, the store is created, we enable the canvas and camera and subscribe to callbacks 
            StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
            // Subscriptions are added on each Startup call and never removed here.
            StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
            StoreEvents.OnItemPurchased += onItemPurchased;

            // Set the most recent episode for loading if necessary
            SaveGameManager.SetInt("Monday", mNextEpisode);

			// When the store is already set up, the handler is called directly here instead of
			// waiting for the initialized event.
			if(!SoomlaStore.Initialized) {
				try {
                    RandalShopAssets assets = new RandalShopAssets();

					SoomlaStore.Initialize(assets);
				} catch (Exception e) {
					Debug.LogError(e.ToString());
					Debug.LogError("Error on store initialization");
				}
			} else {
				onSoomlaStoreInitialized(); // <--- Normalmente a través del callback
			}
		}

        // Si se inicializa comprobamos que el vg episodio ya haya sido comprado y el saveGame exista
		public override void onSoomlaStoreInitialized()
		{
			SetupAffordabilityOfItems();

            // Si se han comprado todos los items no hace falta ni cargar la cámara ni nada,
            // se ejecuta el delegado necesario
            if (CheckAndLoadIfLevelIsBought())
            { 
                // Returning skips enabling the camera and canvas, so an owned episode never shows
                // the store.
                LevelBought();
                return;
            }

            // Sólo si no ha habido una carga de nivel el script sigue activado
            mEnable = true;
            // Enables whichever camera FindObjectOfType returns first.
            Camera.FindObjectOfType<Camera>().enabled = true; 
            mCanvas.enabled = true;
		}

        // Se ejecuta si se compra el item pasado por parámetro
        public override void onItemPurchased(PurchasableVirtualItem item, String something)
        {
            // Fires for any purchased item, not only the episode this screen offers.
            LevelBought();
        }

        public override string GetButtonString(VirtualGood vg)
        {
            return " " + base.GetButtonString(vg);
        }

        public override void BuyEpisode(int episode)
        {
            // The argument is ignored; the purchase is always for mNextEpisode set in Startup.
            base.BuyEpisode(mNextEpisode);
        }

        public override void BuyWhole()
        {
            base.BuyWhole();
        }

        public override void JumptoNextLevel()
        {
            LevelBought();
        }
	}
}
