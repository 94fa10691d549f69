/*
 * Keeps one tab of Tabs active at a time. Start switches on the first tab and subscribes to every
 * tab's Triggered event. Each trigger plays the click sound once, activates the sender, records it
 * as CurrentTab and deactivates the rest.
 */
using System.Collections.Generic;
using Assets.Scripts.World;
using UnityEngine;

namespace Assets.Scripts.Main.UI {
    internal class TabController : MonoBehaviour {
        public Tab CurrentTab;

        public List<Tab> Tabs;

        protected void Awake() {
        }

        // Use this for initialization
        protected void Start() {
            var count = 0;
            foreach (var tab in Tabs) {
                // Only index 0 is switched on here; the other tabs keep false, which their own
                // Start applies.
                if (count == 0) {
                    tab.IsActive = true;
                }
                tab.Triggered += Tab_Triggered;
                count++;
            }
        }

        void Tab_Triggered(object sender) {
            var item = sender as Tab;
            foreach (var tab in Tabs) {
                if (tab == item) {
                    SoundController.instance.PlaySingle(Sounds.ButtonClick, 0f);
                    tab.IsActive = true;
                    CurrentTab = tab;
                }
                else {
                    tab.IsActive = false;
                }
            }
        }

        // Update is called once per frame
        protected void Update() {
        }
    }
}
