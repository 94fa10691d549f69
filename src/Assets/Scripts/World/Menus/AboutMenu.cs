/*
 * Shows the build version when the menu wakes, before the base setup runs, and opens the privacy
 * policy page in the browser.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main;
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	internal class AboutMenu : WorldMenu
	{
		public Text Version;

		protected override void Awake(){
			this.Version.text = "Build-Version: " + Application.version;
			base.Awake ();
		}

		public void ShowPrivacyPolicy () {
			Application.OpenURL("https://www.iubenda.com/privacy-policy/YOUR_POLICY_ID");
		}
	}
}
