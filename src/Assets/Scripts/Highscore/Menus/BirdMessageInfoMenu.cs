/*
 * Shows a bird message in pages. Open swaps the bird's animator controller by mood, stores the
 * text and shows its first part, and each Click shows the next part. Once the text runs out, the
 * menu closes and calls the close action with true.
 */
namespace Assets.Scripts.Highscore.Menus {
    using Main.UI;
    using UnityEngine.UI;
    using UnityEngine;
    using Main;
    using System.Linq;

    public class BirdMessageInfoMenu : Menu {

        public Text NotificationText;

        /// <summary>
        /// Text not yet shown; SetTextPart takes the next page from it and writes the rest back.
        /// </summary>
        private string _text;
        private int _counter;
        private RuntimeAnimatorController _normalController;
        /// <summary>
        /// Ensures the controller is read only the first time, before any Happy or Sad swap
        /// replaces it.
        /// </summary>
        private bool _normalControllerKept;

        protected override void Awake() {
            base.Awake();
        }

        public void Open(string text, BirdMessageType type, System.Action<bool> closeAction = null) {

            SwithType(type);

            _text = text;
            CloseAction = closeAction;

            SetTextPart();
            gameObject.SetActive(true);
        }

        private void SetTextPart() {
            // An empty remainder means the last page was already shown, so this click closes the
            // menu.
            if(_text == string.Empty) {
                Close();
                return;
            }

            // Splits on periods, drops empty pieces, and adds sentences with their period back
            // while the page is under 60 characters. The check comes before adding, so a page can
            // run past 60. With three 40-character sentences, the first two make an 80-character
            // page, the third waits for the next click, and the page ends in "..." to show there
            // is more.
            var splitted = _text.Split('.').ToList();
            var toReturn = string.Empty;
            _text = string.Empty;
            foreach(var textPart in splitted) {
                if (textPart == string.Empty)
                    continue;

                if(toReturn == string.Empty || toReturn.Length < 60) {
                    toReturn += textPart + ".";
                } else {
                    _text += textPart + ".";
                }
            }

            // Add more points at the end when there is more text to read
            if (_text.Length > 0)
                toReturn += "..";

            NotificationText.text = toReturn;
            _counter++;
        }

        public void Click() {
            SetTextPart();
        }

        public override void Close() {
            gameObject.SetActive(false);
            if (CloseAction != null) {
                CloseAction(true);
            }
        }

        private void SwithType(BirdMessageType type) {
            // The controller the menu comes with plays Normal, so Normal reverts an earlier Happy
            // or Sad swap.
            var animator = GetComponentInChildren<Animator>();
            if (!_normalControllerKept) {
                _normalController = animator.runtimeAnimatorController;
                _normalControllerKept = true;
            }
            var controller = _normalController;

            switch (type) {
                case BirdMessageType.Happy:
                    controller = (RuntimeAnimatorController)Resources.Load("Animation/Player/Messages/HappyMessage", typeof(RuntimeAnimatorController));
                    break;
                case BirdMessageType.Sad:
                    controller = (RuntimeAnimatorController)Resources.Load("Animation/Player/Messages/SadMessage", typeof(RuntimeAnimatorController));
                    break;
            }

            animator.runtimeAnimatorController = controller;
        }

        public enum BirdMessageType { Normal, Happy, Sad }
    }
}
