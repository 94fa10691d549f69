using UnityEngine;

namespace Assets.Scripts.World
{
    /// <summary>
    /// Profile button whose icon flags pending notifications.
    /// </summary>
    public class UserInfoButton : MonoBehaviour
    {
        public GameObject NotificationIcon;

        // Use this for initialization
        void Start()
        {
        }


        public void ShowNotificationIcon(bool icon)
        {
            NotificationIcon.SetActive(icon);
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
