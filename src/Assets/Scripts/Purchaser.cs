using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Main;
using InAppStore;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Buys the shop's products from the store: paid diamonds are added and saved, a paid "noads"
    /// removes the ads.
    /// </summary>
    public class Purchaser : MonoBehaviour
    {
        const string NoAdsId = "noads";

        /// <summary>
        /// Diamonds of each consumable, under the ids the shop menus pass.
        /// </summary>
        static readonly Dictionary<string, int> _Diamonds = new Dictionary<string, int>
        {
            { "diamonds40", 40 },
            { "diamonds200", 200 },
            { "damonds400", 400 },
            { "damonds800", 800 }
        };

        /// <summary>
        /// The store's price text; empty when the store does not list the product.
        /// </summary>
        public static string GetLocalizedProductPrice(string id)
        {
            return StoreService.GetPrice(id);
        }

        public void BuyConsumable(string id, Action<bool> callback)
        {
            StoreService.Purchase(id, paid =>
            {
                if (paid)
                {
                    GameController.Diamonds += _Diamonds[id];
                    UserController.Save();
                }
                callback(paid);
            });
        }

        public void BuyNonConsumable(string id, Action<bool> callback)
        {
            StoreService.Purchase(id, paid =>
            {
                if (paid && id == NoAdsId)
                {
                    RemoveAds();
                }
                callback(paid);
            });
        }

        /// <summary>
        /// Gives back the non-consumables the store reports owned.
        /// </summary>
        public void RestorePurchases()
        {
            StoreService.Restore(owned =>
            {
                if (owned.Contains(NoAdsId))
                {
                    RemoveAds();
                }
            });
        }

        static void RemoveAds()
        {
            GameController.NoAds = true;
            UserController.Save();
        }
    }
}
