// Stand-in for the Unity engine: the Shuriken ParticleSystem. It keeps its settings, its playing
// state and its particles' lifetimes: while playing and emitting it emits at emissionRate, a system
// that does not loop stops emitting after duration, and particles die after their lifetime.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float m_Duration = 5f;
        bool m_Loop = true;
        bool m_PlayOnAwake = true;
        float m_PlaybackSpeed = 1f;
        bool m_EnableEmission = true;
        float m_EmissionRate = 10f;
        float m_StartLifetime = 5f;
        int m_MaxParticles = 1000;
        List<float> m_Lifetimes = new List<float>();
        bool m_Playing;
        bool m_Emitting;
        float m_Time;
        float m_EmissionDebt;
        bool m_AwakeHandled;

        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
        public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public int particleCount { get { return m_Lifetimes.Count; } }
        public bool isPlaying { get { return m_Playing; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (withChildren) return gameObject.GetComponentsInChildren<ParticleSystem>();
            return new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.PlayOne(); }
        public void Emit(int count)
        {
            for (int i = 0; i < count && m_Lifetimes.Count < m_MaxParticles; i++) m_Lifetimes.Add(m_StartLifetime);
        }

        void PlayOne()
        {
            m_AwakeHandled = true;
            if (m_Playing) return;
            m_Playing = true;
            m_Emitting = true;
            m_Time = 0f;
            m_EmissionDebt = 0f;
        }

        void Advance(float deltaTime)
        {
            // Particles keep only a remaining lifetime, with no position, speed or size as in
            // Unity.
            for (int i = m_Lifetimes.Count - 1; i >= 0; i--)
            {
                m_Lifetimes[i] -= deltaTime;
                if (m_Lifetimes[i] <= 0f) m_Lifetimes.RemoveAt(i);
            }
            if (!m_Playing) return;
            if (m_Emitting)
            {
                float step = m_Loop ? deltaTime : Mathf.Min(deltaTime, m_Duration - m_Time);
                m_Time += deltaTime;
                if (m_EnableEmission)
                {
                    m_EmissionDebt += m_EmissionRate * step;
                    int count = Mathf.FloorToInt(m_EmissionDebt);
                    m_EmissionDebt -= count;
                    Emit(count);
                }
                if (m_Time >= m_Duration)
                {
                    if (m_Loop) m_Time = m_Duration > 0f ? m_Time % m_Duration : 0f;
                    else { m_Time = m_Duration; m_Emitting = false; }
                }
            }
            if (!m_Emitting && m_Lifetimes.Count == 0) m_Playing = false;
        }

        // Play On Awake, taken as the first frame the system lives through, unless a script
        // already started or stopped it.
        internal override void EngineUpdate(float deltaTime)
        {
            if (!m_AwakeHandled)
            {
                m_AwakeHandled = true;
                if (m_PlayOnAwake) PlayOne();
            }
            Advance(deltaTime * m_PlaybackSpeed);
        }
    }
}
