/*
 * Shows the current level number in a text label through a localised format string, refreshed each
 * time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelNumber : Core.Utils.BaseBehaviour 
{
	[SerializeField]
	private Text m_level;
	[SerializeField]
	private int m_adjustment;
	protected override void OnEnable ()
	{
		base.OnEnable ();
		// The level index counts from zero, so adding one gives the shown number; m_adjustment
		// shifts it further, e.g. index 4 with adjustment -1 shows 4.
		int level = LevelManager.Instance.GetCurrentLevelIndex () + 1 + m_adjustment;
		m_level.text = string.Format (Core.Localisation.TextManager.Get ("LevelNumber.Level"), level);
	}
}
