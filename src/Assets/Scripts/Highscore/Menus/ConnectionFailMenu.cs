/*
 * Hides the connection failure menu by deactivating its game object, overriding the close
 * behaviour inherited from Menu.
 */
using Assets.Scripts.Main.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Highscore.Menus
{
    public class ConnectionFailMenu : Menu
    {
        public override void Close()
        {
            transform.gameObject.SetActive(false);
        }
    }
}
