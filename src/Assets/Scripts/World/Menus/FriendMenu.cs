/*
 * Adds no behavior of its own; everything comes from WorldMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main.UI;
using Assets.Scripts.Main;

namespace Assets.Scripts.World.Menus
{
	internal class FriendMenu : WorldMenu
	{
	}
}
