/*
 * Shows the current and next level numbers and, every frame, fills a bar with LevelManager's
 * player distance factor. Configure must be called to set the numbers and reset the fill, and a
 * LevelComplete event plays the bar's completion animation.
 */
using Core.Utils;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script that drives the display of the level bar.
/// This work out distance through the level and displays
/// prgress to match
/// </summary>

public class LevelBar : BaseBehaviour
{
	[SerializeField] private Text m_level;
	[SerializeField] private Text m_nextLevel;
	[SerializeField] private Image m_bar;
	[SerializeField] private float m_resetSpeed = 2.5f;
	[SerializeField] private UIAnimator m_animator;

	private const string ANIM_LEVELCOMPLETE = "LevelComplete";

	private bool m_resetting;
	private float m_timer;
	private int m_levelIndex;

	protected override void Awake()
	{
		base.Awake();
		// Static event; OnDestroy removes the handler so destroyed bars stop animating.
		GameEvents.LevelComplete += HandleLevelComplete;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameEvents.LevelComplete -= HandleLevelComplete;
	}

	void HandleLevelComplete()
	{
		m_animator.PlayAnimation(ANIM_LEVELCOMPLETE);
	}

	public void Configure(int level)
	{
		m_levelIndex = level;
		m_level.text = m_levelIndex.ToString();
		// E.g. Configure(5) shows "5" and "6".
		m_nextLevel.text = (m_levelIndex + 1).ToString();
		m_bar.fillAmount = 0;
		m_timer = 0;
		m_resetting = false;
	}

	protected override void Update()
	{
		base.Update();
		UpdateProgression();
	}

	void UpdateProgression ()
	{
		float dist = LevelManager.Instance.GetPlayerDistanceMovedFactor();

		// Unity's Image clamps fillAmount to the range 0 to 1.
		m_bar.fillAmount = dist;
	}
}
