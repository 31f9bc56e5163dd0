// Stand-in for the Unity engine: the legacy particles. The emitter really keeps its particles:
// it emits them at its rate while emit is on, moves them and lets their energy run out; the
// animator applies its forces and colours; nothing is drawn.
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
        bool m_Enabled = true;
        bool m_Emit = true;
        float m_MinSize = 0.1f, m_MaxSize = 0.1f;
        float m_MinEnergy = 3f, m_MaxEnergy = 3f;
        float m_MinEmission = 50f, m_MaxEmission = 50f;
        float m_EmitterVelocityScale = 0.05f;
        Vector3 m_WorldVelocity, m_LocalVelocity, m_RndVelocity;
        bool m_UseWorldSpace = true;
        bool m_RndRotation;
        float m_AngularVelocity, m_RndAngularVelocity;
        List<Particle> m_Particles = new List<Particle>();
        float m_EmissionDebt;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool emit { get { return m_Emit; } set { m_Emit = value; } }
        public float minSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public float maxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public float minEnergy { get { return m_MinEnergy; } set { m_MinEnergy = value; } }
        public float maxEnergy { get { return m_MaxEnergy; } set { m_MaxEnergy = value; } }
        public float minEmission { get { return m_MinEmission; } set { m_MinEmission = value; } }
        public float maxEmission { get { return m_MaxEmission; } set { m_MaxEmission = value; } }
        public float emitterVelocityScale { get { return m_EmitterVelocityScale; } set { m_EmitterVelocityScale = value; } }
        public Vector3 worldVelocity { get { return m_WorldVelocity; } set { m_WorldVelocity = value; } }
        public Vector3 localVelocity { get { return m_LocalVelocity; } set { m_LocalVelocity = value; } }
        public Vector3 rndVelocity { get { return m_RndVelocity; } set { m_RndVelocity = value; } }
        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public bool rndRotation { get { return m_RndRotation; } set { m_RndRotation = value; } }
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float rndAngularVelocity { get { return m_RndAngularVelocity; } set { m_RndAngularVelocity = value; } }
        public int particleCount { get { return m_Particles.Count; } }
        public Particle[] particles { get { return m_Particles.ToArray(); } set { m_Particles = new List<Particle>(value ?? new Particle[0]); } }

        // Emit() gives a number between minEmission and maxEmission at once.
        public void Emit() { Emit(Mathf.RoundToInt(Random.Range(m_MinEmission, m_MaxEmission))); }
        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Vector3 velocity = m_UseWorldSpace
                    ? m_WorldVelocity + transform.TransformDirection(m_LocalVelocity)
                    : m_LocalVelocity + transform.InverseTransformDirection(m_WorldVelocity);
                velocity += new Vector3(Random.Range(-m_RndVelocity.x, m_RndVelocity.x), Random.Range(-m_RndVelocity.y, m_RndVelocity.y), Random.Range(-m_RndVelocity.z, m_RndVelocity.z)) * 0.5f;
                float energy = Random.Range(m_MinEnergy, m_MaxEnergy);
                Emit(m_UseWorldSpace ? transform.position : Vector3.zero, velocity, Random.Range(m_MinSize, m_MaxSize), energy, Color.white,
                    m_RndRotation ? Random.Range(0f, 360f) : 0f, m_AngularVelocity + Random.Range(-m_RndAngularVelocity, m_RndAngularVelocity));
            }
        }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { Emit(pos, velocity, size, energy, color, 0f, 0f); }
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

        internal override void EngineUpdate(float deltaTime) { if (m_Enabled) Advance(deltaTime); }

        internal void Modify(System.Func<Particle, Particle> change)
        {
            for (int i = 0; i < m_Particles.Count; i++) m_Particles[i] = change(m_Particles[i]);
        }
    }

    public sealed class ParticleAnimator : Component
    {
        bool m_DoesColorAnimation = true;
        Color[] m_ColorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
        Vector3 m_WorldRotationAxis, m_LocalRotationAxis;
        float m_SizeGrow;
        Vector3 m_RndForce, m_Force;
        float m_Damping = 1f;
        bool m_Autodestruct;
        bool m_HadParticles;

        public bool doesAnimateColor { get { return m_DoesColorAnimation; } set { m_DoesColorAnimation = value; } }
        public Color[] colorAnimation { get { return (Color[])m_ColorAnimation.Clone(); } set { if (value != null && value.Length == 5) m_ColorAnimation = (Color[])value.Clone(); } }
        public Vector3 worldRotationAxis { get { return m_WorldRotationAxis; } set { m_WorldRotationAxis = value; } }
        public Vector3 localRotationAxis { get { return m_LocalRotationAxis; } set { m_LocalRotationAxis = value; } }
        public float sizeGrow { get { return m_SizeGrow; } set { m_SizeGrow = value; } }
        public Vector3 rndForce { get { return m_RndForce; } set { m_RndForce = value; } }
        public Vector3 force { get { return m_Force; } set { m_Force = value; } }
        public float damping { get { return m_Damping; } set { m_Damping = value; } }
        public bool autodestruct { get { return m_Autodestruct; } set { m_Autodestruct = value; } }

        // Forces, damping (the share of speed kept each second), growth and the colour over life;
        // with autodestruct the object goes once its emitter has stopped and its particles are gone.
        internal override void EngineUpdate(float deltaTime)
        {
            ParticleEmitter emitter = gameObject.GetComponent<ParticleEmitter>();
            if (emitter == null) return;
            float keep = Mathf.Pow(Mathf.Clamp01(m_Damping), deltaTime);
            emitter.Modify(p =>
            {
                Vector3 rnd = new Vector3(Random.Range(-m_RndForce.x, m_RndForce.x), Random.Range(-m_RndForce.y, m_RndForce.y), Random.Range(-m_RndForce.z, m_RndForce.z));
                p.velocity = (p.velocity + (m_Force + rnd) * deltaTime) * keep;
                p.size += m_SizeGrow * p.size * deltaTime;
                if (m_DoesColorAnimation && p.startEnergy > 0f)
                {
                    float life = Mathf.Clamp01(1f - p.energy / p.startEnergy) * 4f;
                    int i = Mathf.Min(3, (int)life);
                    p.color = Color.Lerp(m_ColorAnimation[i], m_ColorAnimation[i + 1], life - i);
                }
                return p;
            });
            if (emitter.particleCount > 0) m_HadParticles = true;
            else if (m_Autodestruct && m_HadParticles && !emitter.emit) Destroy(gameObject);
        }
    }

    public sealed class ParticleRenderer : Renderer
    {
        ParticleRenderMode m_ParticleRenderMode = ParticleRenderMode.Billboard;
        float m_LengthScale = 2f, m_VelocityScale, m_CameraVelocityScale, m_MaxParticleSize = 0.25f;
        int m_UvAnimationXTile = 1, m_UvAnimationYTile = 1;
        float m_UvAnimationCycles = 1f;

        public ParticleRenderMode particleRenderMode { get { return m_ParticleRenderMode; } set { m_ParticleRenderMode = value; } }
        public float lengthScale { get { return m_LengthScale; } set { m_LengthScale = value; } }
        public float velocityScale { get { return m_VelocityScale; } set { m_VelocityScale = value; } }
        public float cameraVelocityScale { get { return m_CameraVelocityScale; } set { m_CameraVelocityScale = value; } }
        public float maxParticleSize { get { return m_MaxParticleSize; } set { m_MaxParticleSize = value; } }
        public int uvAnimationXTile { get { return m_UvAnimationXTile; } set { m_UvAnimationXTile = value; } }
        public int uvAnimationYTile { get { return m_UvAnimationYTile; } set { m_UvAnimationYTile = value; } }
        public float uvAnimationCycles { get { return m_UvAnimationCycles; } set { m_UvAnimationCycles = value; } }
    }

    public enum ParticleRenderMode { Billboard = 0, Stretch = 3, SortedBillboard = 2, HorizontalBillboard = 4, VerticalBillboard = 5 }
}
