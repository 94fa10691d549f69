using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Highscore
{
    /// <summary>
    /// Short message showing a won product and its amount.
    /// </summary>
    public class ProductMessage : MonoBehaviour
    {
        public enum ProductType
        {
            Diamond
        }

        public Text AmountText;

        /// <summary>
        /// Shows "+amount".
        /// </summary>
        public void Open(int amount, ProductType type, Action<bool> closeAction = null)
        {
            AmountText.text = "+" + amount;
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
