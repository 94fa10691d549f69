using System;
using Assets.Scripts.World;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Highscore
{
	public class CountDown : MonoBehaviour
	{
		protected Text _Text;
		protected float _TimeToDisable;
		protected const float _StartDelay = 0.5f;
		protected const float _Tick = 0.75f;
		protected float _NextTime;
		protected Action _CallbackAction;
		protected RectTransform _RectTransform;
		protected int _Countdown = 5;

		private void Awake()
		{
			_Text = GetComponent<Text>();
			_RectTransform = _Text.GetComponent<RectTransform>();
		}

		/// <summary>
		/// Resetting to 5 and the tick time makes the countdown restart cleanly when it is
		/// activated again.
		/// </summary>
		public void Activate(Action callback)
		{
			_Countdown = 5;
			_NextTime = Time.time;
			gameObject.SetActive(true);
			_CallbackAction = callback;
			if (SoundController.instance != null)
			{
				SoundController.instance.PlaySingle(Sounds.CountDown, _StartDelay);

			}
		}


		private void Start()
		{
		}


		private void Update()
		{
			// The first tick happens on the first frame after activation, then every 0.75 seconds.
			if (Time.time >= _NextTime && _Countdown >= 0)
			{
				Tick();
				_NextTime = Time.time + _Tick;
			}

			// After "0" has been shown for a tick the counter is -1 and the object hides itself
			// before the callback runs.
			if (_Countdown == -1 && Time.time >= _NextTime)
			{
				gameObject.SetActive(false);
				if (_CallbackAction != null)
				{
					_CallbackAction();
				}
			}

		}

		private void Tick()
		{
			_Text.text = _Countdown.ToString();
			_Countdown--;
		}

	}
}
