/*
 * A Menu whose Open and Close only activate or deactivate its own GameObject.
 */
using Assets.Scripts.Main;
using Assets.Scripts.Main.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World.Menus
{
    public class IngameMenu : Menu
    {
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// The closeAction argument is ignored, so nothing is called back later.
        /// </summary>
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
