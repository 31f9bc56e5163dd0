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
        float m_GravityModifier;
        int m_MaxParticles = 1000;
        List<float> m_Lifetimes = new List<float>();
        bool m_Playing;
        bool m_Paused;
        bool m_Emitting;
        float m_Time;
        float m_EmissionDebt;
        bool m_AwakeHandled;

        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
        public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float gravityModifier { get { return m_GravityModifier; } set { m_GravityModifier = value; } }
        public int particleCount { get { return m_Lifetimes.Count; } }
        public float time { get { return m_Time; } set { m_Time = Mathf.Clamp(value, 0f, m_Duration); } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (withChildren) return gameObject.GetComponentsInChildren<ParticleSystem>();
            return new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.PlayOne(); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.StopOne(); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.PauseOne(); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.m_Lifetimes.Clear(); }
        public void Emit(int count)
        {
            for (int i = 0; i < count && m_Lifetimes.Count < m_MaxParticles; i++) m_Lifetimes.Add(m_StartLifetime);
        }
        // Runs the system ahead by t seconds, then leaves it paused, as Unity does.
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (restart) { ps.m_Lifetimes.Clear(); ps.m_Playing = false; ps.m_Paused = false; }
                ps.PlayOne();
                ps.Advance(t);
                ps.m_Paused = true;
            }
        }

        void PlayOne()
        {
            m_AwakeHandled = true;
            if (m_Paused) { m_Paused = false; return; }
            if (m_Playing) return;
            m_Playing = true;
            m_Emitting = true;
            m_Time = 0f;
            m_EmissionDebt = 0f;
        }
        void StopOne() { m_AwakeHandled = true; m_Playing = false; m_Paused = false; m_Emitting = false; m_Time = 0f; }
        void PauseOne() { m_AwakeHandled = true; if (m_Playing) m_Paused = true; }

        void Advance(float deltaTime)
        {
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
            if (!m_Paused) Advance(deltaTime * m_PlaybackSpeed);
        }
    }
}
