using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Main
{
    /// <summary>
    /// Fills the Text beside it with the texts of TranslationKey, whose keys may be joined by
    /// commas (their texts go on separate lines), and again whenever the language changes.
    /// </summary>
    public class TranslatedText : MonoBehaviour
    {
        public string TranslationKey;

        private LanguageController _LanguageController;

        void OnEnable()
        {
            _LanguageController = LanguageController.Instance;
            _LanguageController.LanguageChanged += Refresh;
            Refresh();
        }

        void Start()
        {
            Refresh();
        }

        void OnDisable()
        {
            // The controller may already be gone when the whole scene is torn down.
            if (_LanguageController != null)
            {
                _LanguageController.LanguageChanged -= Refresh;
            }
        }

        public void Refresh()
        {
            // Nothing to write before a key is set.
            if (string.IsNullOrEmpty(TranslationKey))
            {
                return;
            }

            GetComponent<Text>().text = string.Join("\n",
                TranslationKey.Split(',').Select(key => LanguageController.Instance.GetLocalizedValue(key.Trim())));
        }
    }
}
