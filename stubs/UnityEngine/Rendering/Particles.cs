// Stand-in for the Unity engine: the legacy particles. The emitter really keeps its particles:
// it emits them at its rate while emit is on, moves them and lets their energy run out; nothing
// is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Particle
    {
        public Vector3 position;
        public Vector3 velocity;
        public float energy;
        public float startEnergy;
        public float size;
        public float rotation;
        public float angularVelocity;
        public Color color;
    }

    public class ParticleEmitter : Component
    {
        bool m_Emit = true;
        float m_MinSize = 0.1f, m_MaxSize = 0.1f;
        float m_MinEnergy = 3f, m_MaxEnergy = 3f;
        float m_MinEmission = 50f, m_MaxEmission = 50f;
        bool m_UseWorldSpace = true;
        List<Particle> m_Particles = new List<Particle>();
        float m_EmissionDebt;

        public bool emit { get { return m_Emit; } set { m_Emit = value; } }
        public float minEmission { get { return m_MinEmission; } set { m_MinEmission = value; } }
        public float maxEmission { get { return m_MaxEmission; } set { m_MaxEmission = value; } }
        public int particleCount { get { return m_Particles.Count; } }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                float energy = Random.Range(m_MinEnergy, m_MaxEnergy);
                // Particles start still, white and at the emitter's position; Unity's legacy
                // emitter gives them its velocity settings, and an ellipsoid emitter spreads their
                // positions.
                Emit(m_UseWorldSpace ? transform.position : Vector3.zero, Vector3.zero, Random.Range(m_MinSize, m_MaxSize), energy, Color.white, 0f, 0f);
            }
        }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
        {
            if (energy <= 0f) return;
            m_Particles.Add(new Particle
            {
                position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy,
                color = color, rotation = rotation, angularVelocity = angularVelocity
            });
        }
        public void ClearParticles() { m_Particles.Clear(); m_EmissionDebt = 0f; }
        public void Simulate(float deltaTime) { if (deltaTime > 0f) Advance(deltaTime); }

        void Advance(float deltaTime)
        {
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_Particles[i];
                p.energy -= deltaTime;
                if (p.energy <= 0f) { m_Particles.RemoveAt(i); continue; }
                p.position += p.velocity * deltaTime;
                p.rotation += p.angularVelocity * deltaTime;
                m_Particles[i] = p;
            }
            if (!m_Emit) { m_EmissionDebt = 0f; return; }
            m_EmissionDebt += Random.Range(m_MinEmission, m_MaxEmission) * deltaTime;
            int count = Mathf.FloorToInt(m_EmissionDebt);
            m_EmissionDebt -= count;
            Emit(count);
        }

        internal override void EngineUpdate(float deltaTime) { Advance(deltaTime); }
    }

    public sealed class ParticleRenderer : Renderer
    {
    }
}
