/*
 * Plays sounds through one AudioSource that Init adds to the singleton's own GameObject. It keeps
 * the sound-effect and music flags in SaveDataManager, and both are on when never set. Init must
 * run before any play call, since it creates the source and the clip cache. Each play reads the
 * saved flag again, so a SetSFXEnable call takes effect on the next play.
 */
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace Core.Audio
{
    /// <summary>
    /// Plays named sound clips while sound effects are on. The sound and music settings are saved.
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>
    {
        private const string SFX_ENABLED = "SFX_ENABLED";
        private const string MUSIC_ENABLED = "MUSIC_ENABLED";

        private AudioSource m_source;
        private Dictionary<string, AudioClip> m_clips;

        public bool SFXEnabled
        {
            get { return SaveDataManager.GetBool(SFX_ENABLED, true); }
        }

        public bool MusicEnabled
        {
            get { return SaveDataManager.GetBool(MUSIC_ENABLED, true); }
        }

        protected override void Init()
        {
            base.Init();
            m_source = gameObject.AddComponent<AudioSource>();
            m_clips = new Dictionary<string, AudioClip>();
        }

        public void SetSFXEnable(bool enable)
        {
            SaveDataManager.SetBool(SFX_ENABLED, enable);
        }

        public void SetMusicEnable(bool enable)
        {
            SaveDataManager.SetBool(MUSIC_ENABLED, enable);
        }

        public void PlayOneShot(string clip, int volume = 2, int arg3 = 1)
        {
            if (SFXEnabled)
            {
                // PlayOneShot lets overlapping sounds mix on the one source, whereas Play swaps
                // the source's clip and restarts it.
                m_source.PlayOneShot(GetClip(clip));
            }
        }

        public void Play(string clip, int volume = 2)
        {
            if (SFXEnabled)
            {
                m_source.clip = GetClip(clip);
                m_source.Play();
            }
        }

        private AudioClip GetClip(string clipName)
        {
            AudioClip clip;
            if (!m_clips.TryGetValue(clipName, out clip))
            {
                // Only the first request for a name creates a clip; later requests for that name
                // return the cached one.
                clip = AudioClip.Create(clipName, 1, 1, 44100, false);
                m_clips[clipName] = clip;
            }
            return clip;
        }
    }
}
