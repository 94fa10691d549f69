/*
 * Shows a banner GameObject for a medal, a new highscore or a speed-up for 3.5 seconds, then hides
 * it. The public ShowMessage maps the type to its assigned object, activates it and starts a
 * coroutine that deactivates it. Start hides every banner first.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Highscore
{
	public class IngameMessages : GenericSingletonClass<IngameMessages>
	{
		public GameObject HigscoreMessage;
		public GameObject BronzeMessager;
		public GameObject SilverMessage;
		public GameObject GoldMessage;
		public GameObject SpeedUpMessage;

		public enum MessageType
		{
			NewHighscore = 0,
			Gold = 1,
			Silver = 2,
			Bronze = 3,
			SpeedUp = 4
		}

		public void ShowMessage(MessageType type)
		{
			switch(type)
			{
				case MessageType.Bronze:
					ShowMessage(BronzeMessager);
					break;
				case MessageType.Silver:
					ShowMessage(SilverMessage);
					break;
				case MessageType.Gold:
					ShowMessage(GoldMessage);
					break;
				case MessageType.NewHighscore:
					ShowMessage(HigscoreMessage);
					break;
				case MessageType.SpeedUp:
					ShowMessage(SpeedUpMessage);
					break;


			}
		}

		private void ShowMessage(GameObject message)
		{
			message.SetActive(true);
			// If the same banner is shown again before it hides, a second timer starts, and the
			// first timer still hides the banner early.
			StartCoroutine(DisplayMessage(message));
		}

		private IEnumerator DisplayMessage(GameObject message)
		{
			yield return new WaitForSeconds(3.5f);
			message.SetActive(false);
		}

		private void Start()
		{
			HigscoreMessage.SetActive(false);
			BronzeMessager.SetActive(false);
			SilverMessage.SetActive(false);
			GoldMessage.SetActive(false);
			SpeedUpMessage.SetActive(false);
		}

		private void Update()
		{
		}

		private void OnDisable()
		{
		}
	}
}
