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

        private Action<bool> _CloseAction;

        /// <summary>
        /// Shows "+amount"; closeAction runs once on Close.
        /// </summary>
        public void Open(int amount, ProductType type, Action<bool> closeAction = null)
        {
            AmountText.text = "+" + amount;
            _CloseAction = closeAction;
            gameObject.SetActive(true);
        }

        public void Close()
        {
            var closeAction = _CloseAction;
            _CloseAction = null;
            gameObject.SetActive(false);

            if (closeAction != null)
            {
                closeAction(true);
            }
        }
    }
}
