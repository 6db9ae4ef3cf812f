using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Keeps a stack of screens instantiated from Resources under the canvas; the last one is on top
	/// and the only one active: a screen pushed over another hides it until it is popped.
	/// </summary>
	public class ScreenManager : MonoSingleton<ScreenManager>
	{
		[SerializeField]
		private Canvas m_canvas;

		private List<Screen> m_screens = new List<Screen>();

		/// <summary>
		/// A screen pushed behind goes under the top screen, in the stack and in draw order.
		/// </summary>
		public Screen PushScreen(string screenName, bool pushBehind)
		{
			GameObject screenObject = Instantiate(Resources.Load<GameObject>(screenName), m_canvas.transform);
			Screen screen = screenObject.GetComponent<Screen>();

			if (pushBehind && m_screens.Count > 0)
			{
				Screen top = m_screens[m_screens.Count - 1];
				screenObject.transform.SetSiblingIndex(top.transform.GetSiblingIndex());
				screenObject.SetActive(false);
				m_screens.Insert(m_screens.Count - 1, screen);
			}
			else
			{
				if (m_screens.Count > 0)
				{
					m_screens[m_screens.Count - 1].gameObject.SetActive(false);
				}
				m_screens.Add(screen);
			}
			return screen;
		}

		public Screen ReplaceScreen(string screenName, bool pushBehind)
		{
			if (m_screens.Count > 0)
			{
				Destroy(m_screens[m_screens.Count - 1].gameObject);
				m_screens.RemoveAt(m_screens.Count - 1);
			}
			return PushScreen(screenName, pushBehind);
		}

		public void ReplaceAllScreens(string screenName)
		{
			foreach (Screen screen in m_screens)
			{
				Destroy(screen.gameObject);
			}
			m_screens.Clear();
			PushScreen(screenName, false);
		}

		public void PopScreen()
		{
			Screen top = m_screens[m_screens.Count - 1];
			m_screens.RemoveAt(m_screens.Count - 1);
			Destroy(top.gameObject);
			if (m_screens.Count > 0)
			{
				m_screens[m_screens.Count - 1].gameObject.SetActive(true);
			}
		}

		public Canvas GetCanvas()
		{
			return m_canvas;
		}
	}
}
