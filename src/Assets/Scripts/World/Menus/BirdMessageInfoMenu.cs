/*
 * Opens a bird message whose animation matches a mood. Happy and Sad load their animator
 * controllers from Resources, while Normal restores the controller the menu had the first time a
 * type was set.
 */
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
		RuntimeAnimatorController _NormalController;
		bool _NormalControllerKept;

        public void Open(BirdMessageType type, Action<bool> closeAction = null)
        {
            // The controller is swapped before base.Open, so the menu already plays the chosen
            // animation when it shows.
            SwithType (type);
            base.Open(closeAction);
        }

        void SwithType( BirdMessageType type ){

            Animator animator = this.GetComponentInChildren<Animator>();
            // The controller the menu comes with plays Normal, so Normal reverts an earlier Happy
            // or Sad swap.
            if (!_NormalControllerKept) {
                _NormalController = animator.runtimeAnimatorController;
                _NormalControllerKept = true;
            }
            // Normal, and any type not handled by the switch, falls back to the kept controller.
            RuntimeAnimatorController controller = _NormalController;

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
