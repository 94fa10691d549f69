/*
 * Shows one counter in a Text label, chosen by AmountType: the bronze, silver or gold medal totals
 * from LevelsController or the diamond total from GameController.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World
{
    class AmountInfo : MonoBehaviour
    {
        public enum Type { Diamond, Bronze, Silver, Gold }
        public Text Amount;
        public Type AmountType;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // The label is rewritten every frame, so it follows changes to these static totals
            // without any event wiring.
            switch (AmountType)
            {
                case Type.Bronze:
                    Amount.text = LevelsController.MedalsBronze.ToString();
                break;
                case Type.Silver:
                    Amount.text = LevelsController.MedalsSilver.ToString();
                break;
                case Type.Gold:
                    Amount.text = LevelsController.MedalsGold.ToString();
                break;
                case Type.Diamond:
                    Amount.text = (Assets.Scripts.Main.GameController.Diamonds).ToString();
                break;
            }
        }
    }
}
