/*
 * Starts an invite or a link share through their singleton controllers, closing the menu right
 * after either call.
 */
using Assets.Scripts.Main.UI;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main;

namespace Assets.Scripts.World.Menus
{
	internal class InvateFriendsMenu : WorldMenu
	{
		public void InvateViaFacebook(){
			
			GenericSingletonClass< FacebookController >.Instance.Invite();

			Close();
		}

		public void ShareLink () {
			GenericSingletonClass< ShareController >.Instance.Share ();

			Close ();
		}
	}
}
