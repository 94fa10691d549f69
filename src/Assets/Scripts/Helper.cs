using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
	public class Helper : MonoBehaviour
	{
		public static Helper Instance { get; private set; }

		#region Methods

		private void Awake()
		{
			if (Instance != null)
			{
				DestroyImmediate(gameObject);
				return;
			}

			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		#endregion Methods

		public void Sleep(float time, Action action)
		{
			StartCoroutine(Wait(time, action));
		}

		private IEnumerator Wait(float secounds, Action action)
		{
			yield return new WaitForSecondsRealtime(secounds);
			action();
		}

		public static List<T> CollectionToList<T>(ICollection other)
		{
			var result = new List<T>(other.Count);
			result.AddRange(other.Cast<T>());
			return result;
		}

		public static string GetOS()
		{
			var platform = string.Empty;
			
			#if UNITY_IOS
			     platform = "ios";
			#elif UNITY_EDITOR
			     platform = "ios";
			#elif UNITY_ANDROID
			     platform = "android";
			#endif
			return platform;
		}
	}
}
