/*
 * Plays the Fin animation on the object's UIAnimator the first time a level completes, then
 * ignores later LevelComplete events.
 */
using Core.Utils;
using UI;
using UnityEngine;

/// <summary>
/// The level coomplete effect.
/// </summary>

public class LevelCompleteEffect : BaseBehaviour
{
	private const string ANIM_FIN = "Fin";
	private const string ANIM_DEFAULT = "Default";

	UIAnimator m_animator = null;

	protected override void Awake()
	{
		base.Awake();
		m_animator = GetComponent<UIAnimator>();
		GameEvents.LevelComplete += LevelComplete;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameEvents.LevelComplete -= LevelComplete;
	}

	private void LevelComplete()
	{
		// The handler unsubscribes itself, so it runs only once per object.
		GameEvents.LevelComplete -= LevelComplete;
		m_animator.PlayAnimation(ANIM_FIN);
	}
}
