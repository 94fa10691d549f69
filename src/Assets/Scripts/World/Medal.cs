/*
 * Shows or hides a medal by switching its whole GameObject on or off.
 */
using UnityEngine;

namespace Assets.Scripts.World
{
    public class Medal : MonoBehaviour
    {
        void Start()
        {
        
        }

        void Update()
        {
        
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
