using System;
using System.Collections.Generic;
using Assets.Scripts.Main.UI;
using UnityEngine;

namespace Assets.Scripts.World.Menus
{
    public class WorldMenu : Menu
    {
        /// <summary>
        /// Shared list of open non-ingame menu type names; the ingame menu returns only when it
        /// empties.
        /// </summary>
        public static List<string> OpenMenus;
        public bool IngameMenu;

        protected override void Awake()
        {
            // Every WorldMenu's Awake replaces the list, so menus opened before another menu
            // awakes are forgotten.
            OpenMenus = new List<string>();
            base.Awake();
        }

        public override void Open(Action<bool> closeAction = null)
        {
            SoundController.instance.PlaySingle(Sounds.MenuOpen);
            if (!IngameMenu)
            {
                // Keyed by type name, so two instances of one menu type count as a single entry.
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
            OpenMenus.Remove(GetType().Name);
            gameObject.SetActive(false);

            // Only the last closing menu restores the ingame menu and runs the base close logic.
            if (OpenMenus.Count == 0)
            {
                UIController.ShowIngameMenu();
                base.Close();
            }
        }
    }
}
