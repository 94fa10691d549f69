/*
 * Sets up one button in the avatar picker. Init shows the sprite, looks the name up in
 * AchievementController's unlocked list, dims and marks locked entries, and wires a click that
 * reports the avatar's name only when it is unlocked. _Avatar is found in Awake, which must run
 * before Init.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World {
    public class AvatarEntry : MonoBehaviour
    {
        private Button _Avatar;
        public GameObject Locked;
        public GameObject Lock;

        public void Init(Avatar avatar, UnityEngine.Events.UnityAction<string> callup)
        {
            SetAvatarImage(avatar.Sprite);
            bool isUnlocked = GenericSingletonClass<AchievementController>.Instance.UnlockedAvatars.Contains(avatar.Name);
            HandleUnlock(isUnlocked);

            // isUnlocked is captured when Init runs; the click does not check again if the avatar
            // is unlocked later.
            _Avatar.onClick.AddListener(
                            () => { if (isUnlocked) { callup(avatar.Name); } }
                        );
        }

        private void SetAvatarImage(Sprite sprite)
        {
            // A null sprite leaves the button's current image in place.
            if (sprite != null)
            {
                _Avatar.image.sprite = sprite;
            }
        }

        private void HandleUnlock(bool isUnlocked)
        {
            if (!isUnlocked)
            {
                Locked.SetActive(true);
                Lock.SetActive(true);
                // Locked entries have their alpha set to 0.5; the unlocked branch leaves the color
                // as it is.
                Color color = _Avatar.image.color;
                color.a = 0.5f;
                _Avatar.image.color = color;
            }
            else
            {
                Locked.SetActive(false);
                Lock.SetActive(false);
            }
        }


        void Awake()
        {
            _Avatar = GetComponentInChildren<Button>();
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
