/*
 * Adds no behavior of its own; everything comes from WorldMenu.
 */
using Assets.Scripts.Main.UI;

namespace Assets.Scripts.World.Menus
{
	internal class ConnectionFailMenu : WorldMenu
	{
	}
}
