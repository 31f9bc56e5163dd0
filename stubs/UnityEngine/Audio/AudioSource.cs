// Stand-in for the Unity engine: AudioSource, which plays nothing but keeps its settings and the
// position of the clip it plays, so isPlaying turns false when a clip that does not loop is over.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f;
        float m_Pitch = 1f;
        bool m_Loop;
        bool m_PlayOnAwake = true;
        float m_Time;
        float m_Delay;
        bool m_Playing;
        bool m_Paused;
        bool m_AwakeHandled;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (m_Clip == value) return;
                m_Clip = value;
                m_Playing = false; m_Paused = false; m_Time = 0f;
            }
        }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        // Play resumes a paused source; otherwise it starts the clip from the beginning.
        public void Play()
        {
            m_AwakeHandled = true;
            if (m_Paused) { m_Paused = false; return; }
            m_Delay = 0f;
            Begin();
        }
        // The delay is counted in samples at 44.1 kHz, as Unity 4 does.
        public void Play(ulong delay)
        {
            m_AwakeHandled = true;
            m_Paused = false;
            Begin();
            m_Delay = delay / 44100f;
        }
        public void Stop() { m_AwakeHandled = true; m_Playing = false; m_Paused = false; m_Time = 0f; m_Delay = 0f; }
        public void Pause() { if (m_Playing) m_Paused = true; }

        // One-shots overlap whatever the source plays and leave its clip, time and isPlaying alone.
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        void Begin()
        {
            m_Time = 0f;
            m_Playing = m_Clip != null;
        }

        // Sound runs on real time, untouched by Time.timeScale.
        internal override void EngineUpdate(float deltaTime)
        {
            // Play On Awake, taken as the first frame the source lives through, unless a script
            // already started or stopped it.
            if (!m_AwakeHandled)
            {
                m_AwakeHandled = true;
                if (m_PlayOnAwake && m_Clip != null && !m_Playing && enabled) Play();
            }
            if (!enabled || !m_Playing || m_Paused || m_Clip == null) return;
            if (AudioListener.pause) return;
            float step = Time.unscaledDeltaTime;
            if (m_Delay > 0f)
            {
                float wait = Mathf.Min(m_Delay, step);
                m_Delay -= wait;
                step -= wait;
            }
            m_Time += step * Mathf.Abs(m_Pitch);
            float length = m_Clip.length;
            if (m_Time < length) return;
            if (m_Loop && length > 0f) m_Time %= length;
            else Stop();
        }
    }
}
