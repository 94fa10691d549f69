using System.Linq;
using UnityEngine;

namespace Assets.Scripts.World
{
    /// <summary>
    /// Re-skins an animated sprite: the Animator picks a frame of the default sheet, and after it
    /// the SpriteRenderer gets the same frame from the chosen avatar's sheet. Frames are numbered
    /// by the suffix after the last '_' of the sprite name ("orange_3" is frame 3, "orange" frame 0).
    /// </summary>
    public class SpriteSheetAnimator : MonoBehaviour
    {
        private Sprite[] _Skin;
        private SpriteRenderer _Renderer;

        /// <summary>
        /// Loads the frames of Player/Chars/avatarName; no name means the start avatar "orange".
        /// </summary>
        public void SetSkin(string avatarName)
        {
            if (string.IsNullOrEmpty(avatarName))
            {
                avatarName = "orange";
            }

            _Skin = Resources.LoadAll<Sprite>("Player/Chars/" + avatarName);
        }

        /// <summary>
        /// Called from LateUpdate, after the Animator has set this frame's sprite.
        /// </summary>
        public void SetSpriteAuto()
        {
            if (_Renderer == null)
            {
                _Renderer = GetComponent<SpriteRenderer>();
            }
            if (_Renderer == null || _Skin == null)
            {
                return;
            }

            var frame = _Renderer.sprite == null ? 0 : FrameIndex(_Renderer.sprite.name);
            var sprite = _Skin.FirstOrDefault(s => FrameIndex(s.name) == frame);
            if (sprite != null)
            {
                _Renderer.sprite = sprite;
            }
        }

        private static int FrameIndex(string spriteName)
        {
            int frame;
            var separator = spriteName.LastIndexOf('_');
            if (separator >= 0 && int.TryParse(spriteName.Substring(separator + 1), out frame))
            {
                return frame;
            }
            return 0;
        }
    }
}
