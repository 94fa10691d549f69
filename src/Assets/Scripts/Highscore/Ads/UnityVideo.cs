/*
 * Plays Unity Ads rewarded videos through the Video base. Construction calls Load, which marks the
 * ad closed and starts the SDK when the platform supports it. Show reports true only when the
 * player watches to the end.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts.Highscore.Ads
{
	public class UnityVideo : Video
	{
		[SerializeField]
		private string _gameId = "YOUR_UNITY_ADS_GAME_ID";
		private string _placementId = "rewardedVideo";

		public UnityVideo()
		{
			Load();
		}

		public override void Load()
		{
			Closed = true;
			_gameId = "YOUR_UNITY_ADS_GAME_ID";

			if (Advertisement.isSupported)
			{
				Advertisement.Initialize(_gameId);
			}
		}

		public override void Show(Action<bool> rewardedAction)
		{
			// When the placement is not ready, the callback fires at once with false, so the
			// caller gets an answer without any ad showing.
			if (Advertisement.IsReady(_placementId))
			{
				ShowOptions options = new ShowOptions();
				options.resultCallback = result =>
				{
					if (result == ShowResult.Finished)
					{
						rewardedAction(true);
						Debug.Log("Video completed - Offer a reward to the player");
					}
					else if (result == ShowResult.Skipped)
					{
						rewardedAction(false);
						Debug.LogWarning("Video was skipped - Do NOT reward the player");
					}
					else if (result == ShowResult.Failed)
					{
						rewardedAction(false);
						Debug.LogError("Video failed to show");
					}
					// Closed is set after any of the three results, including skipped and failed.
					Closed = true;
				};
				Advertisement.Show(_placementId, options);
			}
			else
			{
				rewardedAction(false);
			}

		}

	    public override bool IsLoaded()
	    {
	        return Advertisement.IsReady(_placementId);
	    }
	}
}
