/*
 * Declares an event handler signature that receives only the object raising the event.
 */
namespace Assets.Scripts.Main.UI
{
    public delegate void TriggeredEventHandler(object sender);
}
