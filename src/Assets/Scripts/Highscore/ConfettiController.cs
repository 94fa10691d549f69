/*
 * Plays a timed burst of confetti whose colors mark a bronze, silver, gold or new-highscore
 * result. Awake caches the ParticleSystem and builds one two-key gradient per mode. ShowConfetti
 * starts a coroutine that applies the mode's gradient as the start color, plays, waits for the
 * duration and then stops. Awake must run before ShowConfetti, because the coroutine uses the
 * cached system.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Highscore
{
	public class ConfettiController : MonoBehaviour
	{
		public enum Mode
		{
			Bronze = 0,
			Silver = 1,
			Gold = 2,
			NewHighscore = 3
		}

		public Mode ConfettiMode;

		/// <summary>
		/// MainModule is a handle into the particle system, so setting startColor on this copy
		/// changes the live system.
		/// </summary>
		private ParticleSystem.MainModule Particles;
		private ParticleSystem ParticleSystem;

		private Gradient _Bronze;
		private Gradient _Silver;
		private Gradient _Gold;
		private Gradient _HighScore;


		public void ShowConfetti(Mode mode, float duration = 4f)
		{
			// Calls that overlap each run their own timer, so the earliest one to expire stops the
			// system for all of them.
			StartCoroutine(DisplayParticles(duration, mode));
		}

		private IEnumerator DisplayParticles(float duration, Mode mode)
		{
			SetMode(mode);
			ParticleSystem.Play();
			yield return new WaitForSeconds(duration);
			ParticleSystem.Stop();
		}


		private void OnEnable()
		{
		}

		private void Awake()
		{
			/*Colors: #ffd700 Gold
			Colors: #c0c0c0 Silver
			Colors: #cd7f32 Bronze
		*/	ParticleSystem = GetComponent<ParticleSystem>();
			Particles = ParticleSystem.main;

			Color firstColor;
			Color secondColor;

			ColorUtility.TryParseHtmlString("#484ED4F0", out firstColor);
			ColorUtility.TryParseHtmlString("#E91B4AFF", out secondColor);
			_HighScore = new Gradient();
			// This gradient blends two different colors from start to end. The medal gradients
			// below repeat one color string at both keys, so they come out as a single solid
			// color.
			_HighScore.SetKeys(
					new[] { new GradientColorKey(firstColor, 0.0f), new GradientColorKey(secondColor, 1.0f) },
					new[] { new GradientAlphaKey(240, 0.0f), new GradientAlphaKey(240, 1.0f) }
				);


			ColorUtility.TryParseHtmlString("#cd7f32", out firstColor);
			ColorUtility.TryParseHtmlString("#cd7f32", out secondColor);
			_Bronze = new Gradient();
			_Bronze.SetKeys(
					new[] { new GradientColorKey(firstColor, 0.0f), new GradientColorKey(secondColor, 1.0f) },
					new[] { new GradientAlphaKey(240, 0.0f), new GradientAlphaKey(240, 1.0f) }
				);


			ColorUtility.TryParseHtmlString("#c0c0c0", out firstColor);
			ColorUtility.TryParseHtmlString("#c0c0c0", out secondColor);
			_Silver = new Gradient();
			_Silver.SetKeys(
					new[] { new GradientColorKey(firstColor, 0.0f), new GradientColorKey(secondColor, 1.0f) },
					new[] { new GradientAlphaKey(240, 0.0f), new GradientAlphaKey(240, 1.0f) }
				);

			ColorUtility.TryParseHtmlString("#ffd700", out firstColor);
			ColorUtility.TryParseHtmlString("#ffd700", out secondColor);
			_Gold = new Gradient();
			_Gold.SetKeys(
					new[] { new GradientColorKey(firstColor, 0.0f), new GradientColorKey(secondColor, 1.0f) },
					new[] { new GradientAlphaKey(240, 0.0f), new GradientAlphaKey(240, 1.0f) }
				);
		}

		private void SetMode(Mode mode)
		{
			ConfettiMode = mode;
			// A mode with no case leaves the previous start color in place.
			switch (ConfettiMode)
			{
				case Mode.Bronze:
					Particles.startColor = _Bronze;
					break;
				case Mode.Silver:
					Particles.startColor = _Silver;
					break;
				case Mode.Gold:
					Particles.startColor = _Gold;
					break;
				case Mode.NewHighscore:
					Particles.startColor = _HighScore;
					break;
			}
		}

		private void Start()
		{
		}

		private void Update()
		{
		}
	}
}
