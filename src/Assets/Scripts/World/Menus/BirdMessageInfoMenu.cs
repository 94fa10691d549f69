using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	public class BirdMessageInfoMenu : WorldMenu
	{
        public enum BirdMessageType { Normal, Happy, Sad };
		public Text NotificationText;

        /// <summary>
        /// The animator has to be swapped before opening so that the correct animation plays.
        /// </summary>
        public void Open(BirdMessageType type, Action<bool> closeAction = null)
        {
            SwithType (type);
            base.Open(closeAction);
        }

        void SwithType( BirdMessageType type ){

            Animator animator = this.GetComponentInChildren<Animator>();
            RuntimeAnimatorController controller = animator.runtimeAnimatorController;

            // Normal leaves the current controller unchanged, so it does not revert an earlier
            // Happy or Sad swap.
            switch (type)
            {
                case BirdMessageType.Happy:
                    controller = (RuntimeAnimatorController)Resources.Load("Animation/Player/Messages/HappyMessage", typeof(RuntimeAnimatorController));
                    break;
                case BirdMessageType.Sad:
                    controller = (RuntimeAnimatorController)Resources.Load("Animation/Player/Messages/SadMessage", typeof(RuntimeAnimatorController));
                    break;
            }

            animator.runtimeAnimatorController = controller;
        }
    }
}
