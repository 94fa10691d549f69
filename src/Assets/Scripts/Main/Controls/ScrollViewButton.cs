/*
 * Makes a Button fire its click when the pointer leaves it without a drag, rather than on a normal
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Main.Controls
{
    [RequireComponent(typeof(Image))]
    public class ScrollViewButton : Button
    {
        /// <summary>
        /// Empty, so a tap no longer fires the button through the usual click.
        /// </summary>
        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {

        }

        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {

        }

        public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            if (!eventData.dragging)
            {
                base.OnPointerClick(eventData);
            }
        }
    }
}
