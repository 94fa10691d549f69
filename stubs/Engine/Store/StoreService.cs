// Stands in for the store's in-app purchase SDK: lists the products with prices and answers every
// purchase unpaid and every restore with nothing owned, unless a test's own call says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InAppStore
{
    public static class StoreService
    {
        static readonly Dictionary<string, string> _Prices = new Dictionary<string, string>
        {
            { "diamonds40", "$0.99" },
            { "diamonds200", "$3.99" },
            { "damonds400", "$6.99" },
            { "damonds800", "$11.99" },
            { "noads", "$1.99" }
        };
        static bool _Paid;
        static string[] _Owned = new string[0];

        /// <summary>
        /// For tests only: purchases answer paid when paid is true; restore answers owned.
        /// </summary>
        public static void SetTestAnswers(bool paid, params string[] owned)
        {
            _Paid = paid;
            _Owned = owned;
        }

        /// <summary>
        /// The price text, empty for a product the store does not list.
        /// </summary>
        public static string GetPrice(string productId)
        {
            string price;
            return _Prices.TryGetValue(productId, out price) ? price : string.Empty;
        }

        /// <summary>
        /// Answers on the next frame whether the product was paid.
        /// </summary>
        public static void Purchase(string productId, Action<bool> callback)
        {
            var paid = _Paid && _Prices.ContainsKey(productId);
            Debug.Log("Purchase " + productId + (paid ? ": paid" : ": not paid"));
            EngineHost.RunOnMainThread(() => callback(paid));
        }

        /// <summary>
        /// Answers on the next frame the products owned.
        /// </summary>
        public static void Restore(Action<IEnumerable<string>> callback)
        {
            var owned = _Owned;
            EngineHost.RunOnMainThread(() => callback(owned));
        }
    }
}
