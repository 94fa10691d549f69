/*
 * Opens the diamond shop only when the Purchaser returns a price for each of the four products;
 * otherwise the connection-fail menu opens instead. Every purchase closes the shop when the
 * Purchaser's callback fires, whatever its result.
 */
using Assets.Scripts.Main;
using Assets.Scripts.Main.UI;
using Assets.Scripts;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Highscore.Menus
{
    public class ShopMenu : Menu
    {
        public Purchaser Purchaser;
        public Button Diamonds40;
        public Button Diamonds200;
        public Button Diamonds400;
        public Button Diamonds800;
        public ConnectionFailMenu ConnectionFailMenu;

        private bool _PriceDetectionSuccessful;

        public override void Open(Action<bool> closeAction = null)
        {
            // Reset here and cleared by any failed lookup, so one missing price keeps the whole
            // shop closed.
            _PriceDetectionSuccessful = true;

            LocalizeButtonPrice(Diamonds40, "diamonds40");
            LocalizeButtonPrice(Diamonds200, "diamonds200");
            LocalizeButtonPrice(Diamonds400, "damonds400");
            LocalizeButtonPrice(Diamonds800, "damonds800");

            if (!_PriceDetectionSuccessful)
            {
                ConnectionFailMenu.Open();
            }
            else
            {
                base.Open(closeAction);
            }
        }

        private void LocalizeButtonPrice(Button button, string productId)
        {
            Text text = button.GetComponentInChildren<Text>(true);
            string localizedProductPrice = Purchaser.GetLocalizedProductPrice(productId);
            // An empty string means no price is known; the button keeps its existing text.
            if (localizedProductPrice != string.Empty)
            {
                text.text = Purchaser.GetLocalizedProductPrice(productId);
            }
            else
            {
                _PriceDetectionSuccessful = false;
            }
        }

        /// <summary>
        /// The shop closes whether or not the purchase succeeded.
        /// </summary>
        public void BuyConsumabl(string id)
        {
            Purchaser.BuyConsumable(id, successful =>
            {
                Close();
            });
        }

        public void BuyNonConsumable(string id)
        {
            Purchaser.BuyNonConsumable(id, successful =>
            {
                Close();
            });
        }

        /// <summary>
        /// Hides the shop and runs the close callback without unpausing the game.
        /// </summary>
        public override void Close()
        {
            gameObject.SetActive(false);
            if (CloseAction != null)
            {
                CloseAction(true);
            }
        }
    }
}
