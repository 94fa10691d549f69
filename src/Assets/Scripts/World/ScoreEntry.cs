/*
 * Draws one row of a score list. Init copies the rank, name, score and own-score flag from a Score
 * and sets the avatar sprite. OnEnable writes the texts and colours from those fields, so Init has
 * to run before the row is enabled, or the row shows stale values until it is enabled again. Rows
 * alternate between two background shades according to IsEven. The player's own row overrides both
 * with a dark background and light text.
 */
using System;
using System.Linq;
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.World
{
    public class ScoreEntry : MonoBehaviour
    {
        public Text RankText;

        public Text PlayerText;

        public Text ScoreText;

        public Image Avatar;
        public Image Background;

        public bool IsEven;
        public bool IsYour;

        public int Transparent;

        public int Rank;
        public string PlayerName;
        public int Score;

        public void Init(Score score, bool isEven)
        {
            IsEven = isEven;
            PlayerName = score.PlayerName;
            Rank = score.Rank;
            Score = score.WorldScore;
            IsYour = score.YourScore;

            Avatar ava;

            // An empty or unknown avatar name falls back to "orange"; Single requires exactly one
            // avatar with the chosen name.
            if (!string.IsNullOrEmpty(score.Avatar) && AvatarController.Instance.Avatars.Any(s=>s.Name == score.Avatar))
            {
                ava = AvatarController.Instance.Avatars.Single(s => s.Name == score.Avatar);
            }
            else
            {
                ava = AvatarController.Instance.Avatars.Single(s=>s.Name == "orange");
            }

            Avatar.sprite = ava.Sprite;
        }

        // Use this for initialization
        void OnEnable()
        {
            RankText.text = Rank + ".";
            PlayerText.text = PlayerName;
            ScoreText.text = Score.ToString();

            Background = GetComponent<Image>();
            if (IsEven)
            {
                Color col;
                // The parse result is ignored; the colour written is whatever TryParseHtmlString
                // puts in col.
                ColorUtility.TryParseHtmlString("#f5eed1", out col);
                Background.color = col;
            }
            else
            {
                Color col;
                ColorUtility.TryParseHtmlString("#e9d9af", out col);
                Background.color = col;
            }



            // This is checked after the parity shade so that the own-row colour replaces it.
            if (IsYour)
            {

                Color col;
                ColorUtility.TryParseHtmlString("#b19973", out col);
                Background.color = col;

                Color textColor;
                ColorUtility.TryParseHtmlString("#f5edcf", out textColor);

                RankText.color = textColor;
                PlayerText.color = textColor;
                ScoreText.color = textColor;
            }
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
