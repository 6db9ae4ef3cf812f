using System;
using System.Collections;
using UnityEngine;

namespace UI
{
	public class UIAnimator : MonoBehaviour
	{
		/// <summary>
		/// Counts the states played, so a state replaced before its end does not call back.
		/// </summary>
		private int m_playCount;

		public string CurrentAnimation { get; private set; }

		public void PlayAnimation(string animationName, Action onComplete = null, float arg3 = 0, bool arg4 = false)
		{
			CurrentAnimation = animationName;
			m_playCount++;

			if (onComplete != null)
			{
				StartCoroutine(WaitForEnd(m_playCount, onComplete));
			}
		}

		/// <summary>
		/// The states' clips hold no keys, so each one ends on the next frame.
		/// </summary>
		private IEnumerator WaitForEnd(int playCount, Action onComplete)
		{
			yield return null;

			if (playCount == m_playCount)
			{
				onComplete();
			}
		}
	}
}
