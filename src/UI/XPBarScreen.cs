/*
 * A screen that, when game settings switch the XP system on, spawns its own XP bar copy under the
 * main canvas at Start. It then keeps that copy's visibility in step with its own enable state and
 * a hidden flag. The flag is stored even before the bar exists, so an earlier HideXPBar call still
 * applies when the bar is created or re-enabled.
 */
using KangaObjects;
using UnityEngine;
using Kanga;


namespace UI
{
	public class XPBarScreen : Screen
	{
		[SerializeField]
		private XPBar m_XPBar;

		protected XPBar m_XPBarGO;
		private bool m_xpBarIsHidden;

		protected override void Start()
		{
			base.Start();
			GameSettings gameSettings = GameSettingsManager.Instance.GetGameSettings();
			GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;
			if (xpSystemSettings.xpSystemOn)
			{
				Canvas mainCanvas = ScreenManager.Instance.GetCanvas();

				if (m_XPBar != null)
				{
					// The copy is parented to the main canvas rather than to this screen, so
					// OnDestroy has to destroy it explicitly.
					m_XPBarGO = Instantiate(m_XPBar, mainCanvas.transform);
					m_XPBarGO.gameObject.SetActive(!m_xpBarIsHidden);
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (m_XPBarGO != null)
			{
				if (m_XPBarGO.gameObject != null)
					Destroy(m_XPBarGO.gameObject);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			
			if (m_XPBarGO != null)
			{
				m_XPBarGO.gameObject.SetActive(false);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_XPBarGO != null)
			{
				m_XPBarGO.gameObject.SetActive(!m_xpBarIsHidden);
				m_XPBarGO.SetValues();
			}
		}

		public void HideXPBar(bool isHidden)
		{
			if (m_XPBarGO != null)
			{
				m_XPBarGO.gameObject.SetActive(!isHidden);
			}
			m_xpBarIsHidden = isHidden;
		}

		public void ShowXPBarOnTop()
		{ 
			if (m_XPBarGO != null)
			{
				var parent = m_XPBarGO.gameObject.transform.parent;
				// Unity clamps an index past the last child to the last position, so the bar is
				// drawn above all its siblings.
				m_XPBarGO.gameObject.transform.SetSiblingIndex(parent.childCount + 1);
				m_XPBarGO.SetInitBar();
			}
		}
	}
}
