/*
 * Abstract rewarded-video ad: load it, check readiness, and show it with a reward callback.
 */
using System;

namespace Assets.Scripts.Highscore.Ads
{
	public abstract class Video
	{
		public bool Closed;

		public abstract void Load();

		public abstract void Show(Action<bool> rewardedAction);

	    public abstract bool IsLoaded();
	}
}
