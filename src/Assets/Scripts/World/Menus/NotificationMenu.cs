/*
 * A Menu that activates or deactivates its GameObject on Open and Close, and holds a Text for its
 * message.
 */
using Assets.Scripts.Main;
using Assets.Scripts.Main.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World.Menus
{
    public class NotificationMenu : Menu
    {
        /// <summary>
        /// Open and Close leave this Text untouched, and no code here writes its content.
        /// </summary>
        public Text NotificationText;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Open(System.Action<bool> closeAction = null)
        {
            gameObject.SetActive(true);
        }

        public override void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
