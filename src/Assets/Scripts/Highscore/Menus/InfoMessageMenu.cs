/*
 * Shows and hides an info message menu by switching its game object's active state on and off.
 */
using System;
using Assets.Scripts.Main.UI;
using UnityEngine;

namespace Assets.Scripts.Highscore.Menus
{
    public class InfoMessageMenu : Menu
    {
        public override void Open(Action<bool> closeAction = null)
        {
            transform.gameObject.SetActive(true);
        }

        public override void Close()
        {
            // Deactivating also stops the object's components from updating until it is opened
            // again.
            transform.gameObject.SetActive(false);
        }
    }
}
