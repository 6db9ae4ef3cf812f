/*
 * Coroutine that waits delay seconds, then eases a Graphic's colour from one value to another over
 * duration seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class GraphicUtils
{
	public static IEnumerator ChangeColorInTime(Graphic graphic, Color from, Color to, Ease.Type ease, float duration, float delay)
	{
		yield return new WaitForSeconds(delay);

		float time = 0f;
		while (time < duration)
		{
			graphic.color = Color.Lerp(from, to, Ease.Evaluate(ease, time / duration));
			yield return null;
			time += Time.deltaTime;
		}
		// Lands exactly on to even if the last frame overshot; a duration of zero or less skips
		// the loop and jumps straight here.
		graphic.color = to;
	}
}
