/*
 * Before showing the shop, fills each buy button with its localized store price; if any price
 * comes back empty, the connection-fail menu opens instead of the shop. The no-ads section shows
 * only while no-ads is not owned, and the restore button only on macOS and iOS players. A purchase
 * closes the shop on success and opens the connection-fail menu on failure.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main;
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	public class ShopMenu : WorldMenu
	{
		public Purchaser Purchaser;

		public Button Diamonds40;
		public Button Diamonds200;
		public Button Diamonds400;
		public Button Diamonds800;
		public Button NoAds;

		public GameObject General;
		public GameObject RestoreButton;

		bool _PriceDetectionSuccessful;

		public override void Open (System.Action<bool> closeAction = null)
		{
			// Reset on each open; any button whose price comes back empty clears it.
			_PriceDetectionSuccessful = true;

			// Get Button texts
			LocalizeButtonPrice(this.Diamonds40, "diamonds40");
			LocalizeButtonPrice(this.Diamonds200, "diamonds200");
			LocalizeButtonPrice(this.Diamonds400, "damonds400");
			LocalizeButtonPrice(this.Diamonds800, "damonds800");

			// No Ads Purchased?
			if (GameController.NoAds) {
				General.SetActive (false);
			} else {
				// The no-ads price is looked up only while that section is shown, so it can block
				// opening only then.
				LocalizeButtonPrice(NoAds, "noads");
				General.SetActive (true);
			}
			
			if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer) {
				RestoreButton.SetActive(true);
			} else {
				RestoreButton.SetActive (false);
			}

			if(!_PriceDetectionSuccessful){
				UIController.ShowConnectionFailMenu();
				return;
			}

			base.Open(closeAction);
		}

		void LocalizeButtonPrice(Button button, string productId){
			Text text = button.GetComponentInChildren<Text>(true);
			string price = Assets.Scripts.Purchaser.GetLocalizedProductPrice(productId);
			// An empty price leaves the button's previous text in place and marks the lookup as
			// failed.
			if (price != string.Empty) {
				text.text = price;
			} else {
				_PriceDetectionSuccessful = false;
			}
		}

		public void BuyConsumabl(string id){
			Purchaser.BuyConsumable(id, (bool successful) =>{
				if (successful) {
					Close ();
				} else {
					UIController.ShowConnectionFailMenu();
				}
			});
		}

		public void BuyNonConsumable(string id){
			Purchaser.BuyNonConsumable(id, (bool successful) =>{
				if (successful) {
					Close ();
				} else {
					UIController.ShowConnectionFailMenu();
				}
			});
		}

		public void RestorePurchases(){
			Purchaser.RestorePurchases ();
		}
	}
}
