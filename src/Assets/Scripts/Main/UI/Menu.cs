using System;
using UnityEngine;

namespace Assets.Scripts.Main.UI
{
    /// <summary>
    /// Base of every menu: Open shows the menu's object and keeps the close action, Close hides it
    /// and calls that action once.
    /// </summary>
    public class Menu : MonoBehaviour
    {
        /// <summary>
        /// Called with true by Close; cleared before the call, so an action that opens the menu
        /// again keeps its own new action.
        /// </summary>
        protected Action<bool> CloseAction;

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        public virtual void Open(Action<bool> closeAction = null)
        {
            CloseAction = closeAction;
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            var closeAction = CloseAction;
            CloseAction = null;
            gameObject.SetActive(false);

            if (closeAction != null)
            {
                closeAction(true);
            }
        }
    }
}
