/*
 * Shows the unlocked character's sprite, then passes the optional close callback on to the base
 * Open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	internal class UnlockCharMenu : WorldMenu
	{
		public Image Product;

		public void Open(Sprite sprite, Action<bool> closeAction = null)
		{
			Product.sprite = sprite;

			base.Open(closeAction);
		}
	}
}
