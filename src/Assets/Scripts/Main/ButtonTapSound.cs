/*
 * Plays the shared button-click sound whenever the Button on the same GameObject is clicked.
 */
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Main
{
    /// <inheritdoc />
    public class ButtonTapSound : MonoBehaviour
    {
        void Start()
        {

            // Adds to the Button's existing click listeners.
            this.GetComponent<Button>().onClick.AddListener(delegate { SoundController.instance.PlaySingle(Sounds.ButtonClick, 0); });

        }
        void Destroy()
        {
        }
    }
}
