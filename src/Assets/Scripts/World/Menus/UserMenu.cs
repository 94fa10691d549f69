/*
 * A world menu with no behaviour of its own beyond what WorldMenu provides.
 */
namespace Assets.Scripts.World.Menus
{
    class UserMenu : WorldMenu
    {

    }
}
