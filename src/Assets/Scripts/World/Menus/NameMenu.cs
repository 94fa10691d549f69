/*
 * Collects the player's name. Each edit stores the name and hides the error, and OK closes the
 * menu only when the stored name is valid, otherwise it shows the error. Avatar choice opens
 * AvatarMenu through the base Open with no callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main;
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	internal class NameMenu : WorldMenu
	{
		public AvatarMenu AvatarMenu;
		public GameObject ErrorMessage;

		protected override void Awake(){

			ErrorMessage.SetActive(false);

			base.Awake();
		}

		public void OnUserNameChanged(InputField input){

			ErrorMessage.SetActive(false);

			UserController.ChangeUserName(input.text);
		}

		public void ChooseAvatar(){
			((Menu)AvatarMenu).Open(null);
		}

		public void OnOk(){

			if (UserController.UserNameValid(UserController.UserName)) {
				Close();
			} else {
				ErrorMessage.SetActive(true);
			}
		}
	}
}
