/*
 * Holds an Inspector-assigned bundle of audio clips, particle emitters, spawn transforms and
 * prefabs, plus timing values for a character. It has no behaviour of its own, and other code
 * reads the values through m_ParticlesSounds.
 */
using System;
using UnityEngine;

public class ParticlesSoundsManager : MonoBehaviour
{
    /// <summary>
    /// Serializable so that Unity saves and shows all these fields as one nested block on the
    /// component.
    /// </summary>
    [Serializable]
    public class ParticlesSoundsDetails
    {
        // AudioClips
        public AudioClip[] footsteps;
        public AudioClip landingFootsteps;
        public AudioClip jumpSound;
        public AudioClip doubleJumpSound;
        public AudioClip headbumpSound;
        public AudioClip m_HeadButtGroundSound;
        public AudioClip m_HeadButtBeginningSound;
        public AudioClip m_ButtShakeSound;
        public AudioClip m_IdleSleepSound;
        public AudioClip m_SlopeSlideSound;
        public AudioClip m_SlopeSlideLoopSound;
        public AudioClip m_CollectItemSound;
        public AudioClip m_IdleEdgeSound;

        // ParticleSystems
        public Transform landingParticles;
        public Transform landingParticlesPosition;
        public Transform smallSmoke;
        /// <summary>
        /// These fields use Unity's legacy ParticleEmitter component. The other particle fields are
        /// Transforms or prefabs.
        /// </summary>
        public ParticleEmitter m_SmokeBig;
        public ParticleEmitter m_InvincibleSmokeBig;
        public Transform m_JumpSmoke;
        public Transform smallSmokeTransform;
        public GameObject m_HeadButtParticlesPrefab;
        public ParticleEmitter m_HeadButtStateParticles;
        public ParticleEmitter m_IdleSleepParticles;
        public GameObject m_SlopeSlideHitParticlesPrefab;

        /// <summary>
        /// Plain numeric settings with Inspector defaults. Nothing in this class uses them.
        /// </summary>
        public float footstepDurationWalking = 0.3f;
        public float footstepDurationRunning = 0.1f;
        public float m_TimeBetweenCollectItemSounds = 5f;
        public float m_JumpSmokeTime = .5f;
    }

    public ParticlesSoundsDetails m_ParticlesSounds;

}
