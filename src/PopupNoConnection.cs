/*
 * Popup whose Init fills its message text with the localised string for the given key.
 */
using Core.Localisation;
using UnityEngine;
using UnityEngine.UI;

public class PopupNoConnection : PopupBase
{
	[SerializeField]
	private Text m_messageText;

	public void Init(string localisationKey)
	{
		m_messageText.text = TextManager.Get(localisationKey);
	}
}
