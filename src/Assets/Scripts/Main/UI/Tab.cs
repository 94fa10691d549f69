/*
 * A tab shows ActiveImage or InActiveImage and shows or hides its Menu to match IsActive. Each
 * assignment to IsActive applies this at once, and Start applies whatever state was set before it.
 * Awake caches the Image, which both the setter and Start depend on. OnTriggered only raises
 * Triggered with the tab as sender, leaving the reaction to subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Main.UI
{
    internal class Tab : MonoBehaviour
    {
        public Sprite ActiveImage;

        public Sprite InActiveImage;
        public GameObject Menu;

        private Image _CurrentImage;
        private RaycastHit2D _Collider;
        private bool _IsActive;

        public bool IsActive
        {
            get { return _IsActive; }
            set
            {
                _IsActive = value;
                IsActiveChanged();
            }
        }
        protected void Awake()
        {
            _CurrentImage = GetComponent<Image>();
        }
        protected void Start()
        {
            IsActiveChanged();
        }
        void IsActiveChanged()
        {
            if (IsActive)
            {
                _CurrentImage.overrideSprite = ActiveImage;
                Menu.gameObject.SetActive(true);
            }
            else
            {
                _CurrentImage.overrideSprite = InActiveImage;
                Menu.gameObject.SetActive(false);
            }
        }
        protected void Update()
        {
        }
        public virtual void OnTriggered()
        {
            // The handler is copied to a local so the null check and the call see the same
            // delegate.
            var eh = Triggered;
            if (eh != null)
            {
                eh(this);
            }
        }
        public event TriggeredEventHandler Triggered;
    }
}
