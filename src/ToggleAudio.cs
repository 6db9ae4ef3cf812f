/*
 * Keeps a mute flag in PlayerPrefs under "mute" as 1 or 0. Awake restores it and each press flips
 * it, setting the global listener volume to 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Audio;
using Core.Localisation;
using Core.Utils;


public class ToggleAudio : BaseBehaviour
{
    private bool m_mute;


    protected override void Awake()
    {
        base.Awake();
        m_mute = PlayerPrefs.GetInt("mute", 0) == 1;

        AudioListener.volume = m_mute ? 0 : 1;
    }

    public void OnTogglePressed()
    {
        m_mute = !m_mute;
        AudioListener.volume = m_mute ? 0 : 1;
        PlayerPrefs.SetInt("mute", m_mute ? 1 : 0);
    }
}
