/*
 * Writes the player's current XP level from XPManager into a text label at Start and again
 * whenever SetValues or SetInitBar is called.
 */
using Core.XP;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Shows the player's XP level.
	/// </summary>
	public class XPBar : MonoBehaviour
	{
		[SerializeField]
		private Text m_levelText;

		private void Start()
		{
			SetValues();
		}

		public void SetValues()
		{
			m_levelText.text = XPManager.Instance.GetLevel().ToString();
		}

		public void SetInitBar()
		{
			SetValues();
		}
	}
}
