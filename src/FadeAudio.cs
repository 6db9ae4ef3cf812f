/*
 * Fades the attached AudioSource in linearly from silence to m_volume over m_audioFadeTime
 * seconds, starting when the object wakes.
 */
using UnityEngine;

public class FadeAudio : Core.Utils.BaseBehaviour {
    [SerializeField] private float m_audioFadeTime = 4.0f;
    [Range(0.0f, 1.0f)]
    [SerializeField] private float m_volume = 1.0f;

    private AudioSource m_source;
    private float m_timer;

    protected override void Awake()
    {
        base.Awake();

        m_source = GetComponent<AudioSource>();
        m_source.volume = 0.0f;
    }

    protected override void Update()
    {
        base.Update();
        // The timer is clamped, so after the fade the volume holds at m_volume. With a 4 second
        // fade, at 1 s the volume is 0.25 × m_volume.
        m_timer = Mathf.Min(m_audioFadeTime, m_timer + Time.deltaTime);
        m_source.volume = Mathf.Lerp(0.0f, m_volume, m_timer / m_audioFadeTime);
    }
}
