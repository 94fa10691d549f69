/*
 * Base class for world-scene menus. It records which non-ingame menus are open, by type name, in a
 * static list that all instances share. Opening a menu hides the ingame menu. Closing a menu
 * deactivates it, and the ingame menu returns only once the list is empty.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Main.UI;
using UnityEngine;

namespace Assets.Scripts.World.Menus
{
    public class WorldMenu : Menu
    {
        public static List<string> OpenMenus;
        public bool IngameMenu;

        protected override void Awake()
        {
            // The first WorldMenu to wake makes the list; later ones keep the menus already open.
            if (OpenMenus == null)
            {
                OpenMenus = new List<string>();
            }
            base.Awake();
        }

        public override void Open(Action<bool> closeAction = null)
        {
            SoundController.instance.PlaySingle(Sounds.MenuOpen);
            if (!IngameMenu)
            {
                // Each type name is stored at most once, so two open menus of the same type count
                // as one entry.
                if (!OpenMenus.Contains(GetType().Name))
                {
                    OpenMenus.Add(GetType().Name);
                }
            }

            UIController.CloseIngameMenu();

            base.Open(closeAction);
        }

        public override void Close()
        {
            SoundController.instance.PlaySingle(Sounds.MenuClose);
            // Ingame menus are never added to the list; removing a name that is absent changes
            // nothing, so the count check below still holds.
            OpenMenus.Remove(GetType().Name);
            gameObject.SetActive(false);

            if (OpenMenus.Count == 0)
            {
                UIController.ShowIngameMenu();
                base.Close();
            }
        }
    }
}
