/*
 * Debug-menu button: Init adds a coloured Text to its own GameObject and stores the action Press
 * runs, so Init must come before Label, SetButtonText or Press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EllavioDebugButton : MonoBehaviour
{
	private Text m_text;
	private Action m_onPressed;

	public string Label
	{
		get
		{
			return m_text.text;
		}
	}

	public void Init(EllavioDebugMenu.DebugButtonConfig config)
	{
		m_text = gameObject.AddComponent<Text>();
		m_text.color = config.textColour;
		m_onPressed = config.onPressed;
		SetButtonText(config.text);
	}

	public void SetButtonText(string text)
	{
		m_text.text = text;
	}

	public void Press()
	{
		m_onPressed();
	}
}
