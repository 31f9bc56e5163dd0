/*
 * Turns the player invincible each time the level's temporary coin total passes another unspent
 * block of m_InvincibleNumberOfCoins, and turns it back to normal when the timer runs out and no
 * new block has been earned. Update counts the coins and the time, and SwitchInvincible does the
 * swap. The swap keeps balloon and big-smoke state across the change of
 * ControllerStateManager.IsInvincible and swaps which hero animator is enabled. It also plays
 * sounds and pooled particles, starts or stops the blink, and sends both a forced state event and
 * a skill event. m_ResetInvincibleObject marks a silent return to normal, used on the first Update
 * and on respawn.
 */
using UnityEngine;

public class InvincibilityManager : MonoBehaviour {

    [System.Serializable]
    public class InvincibilityDetails {
        public int m_InvincibleNumberOfCoins = 10;
        public float m_InvincibleTime = 30.0f;
        public Color m_InvincibleColor = Color.yellow;
        public float m_SwitchTime = 1.0f;
        public float m_BlinkTime = 0.0f;

        public GameObject m_NormalGameObject = null;
        public GameObject m_InvincibleGameObject = null;

        public GameObject m_InvincibleParticles = null;
        public GameObject m_InvincibleParticlesPrefab = null;
        public GameObject m_NormalParticles = null;
        public GameObject m_NormalParticlesPrefab = null;
        public AudioClip m_InvincibleSound = null;
        public AudioClip m_NormalSound = null;
    }

    public InvincibilityDetails m_InvincibilityDetails = null;
    /// <summary>
    /// Number of coin blocks already spent. The coins available for another activation are
    /// TemporaryCoinsCollected minus this count times m_InvincibleNumberOfCoins: with 10 per block,
    /// 25 collected and a count of 1 leaves 15, which is enough for another block.
    /// </summary>
    int m_InvincibleCount;
    float m_InvincibleTimer;

    Color m_InvincibleNormalColor;
    /// <summary>
    /// Counts down from m_SwitchTime after each switch; when it reaches zero, both particle
    /// instances are deactivated.
    /// </summary>
    float m_SwitchTimer;

    NewHeroAnimator m_NormalAnimator;
    NewHeroAnimator m_InvincibleAnimator;
    ControllerStateManager m_StateManager;
    FlyingMovement m_FlyingMovement;
    ParticlesSoundsManager m_ParticlesSoundsManager;
    CustomAudioSource m_AudioSource;
    PlayerSkillEventData m_SkillEventData;
    GameEvent m_SkillEvent;
    LevelProgressionManager m_LevelProgressionManager;
    CharacterBlink m_CharacterBlink;
    NewRaycastCharacterController m_Controller;

    /// <summary>
    /// True until the first Update and during ReceiveRespawnEvent; while it is true, switching to
    /// normal skips the normal sound and particles.
    /// </summary>
    bool m_ResetInvincibleObject = true;

    /// <summary>
    /// Picks the balloon of the current form, so it returns a different object once
    /// SwitchInvincible has set IsInvincible.
    /// </summary>
    Balloon Balloon {
        get {
            if (m_StateManager.IsInvincible) {
                return m_FlyingMovement.m_Flying.m_InvincibleBalloon;
            } else {
                return m_FlyingMovement.m_Flying.m_Balloon;
            }
        }
    }

    /// <summary>
    /// Picks the big smoke emitter of the current form, switching together with IsInvincible just
    /// like Balloon.
    /// </summary>
    ParticleEmitter smokeBig {
        get {
            if (m_StateManager.IsInvincible) {
                return m_ParticlesSoundsManager.m_ParticlesSounds.m_InvincibleSmokeBig;
            } else {
                return m_ParticlesSoundsManager.m_ParticlesSounds.m_SmokeBig;
            }
        }
    }

    /// <summary>
    /// An unset GameObject leaves its animator null. One GameEvent of type e_PlayerTurnedInvincible
    /// is built here, and its data object is reused for every send, with only m_IsSkillActivated
    /// changing.
    /// </summary>
    void Start () {
        if (m_InvincibilityDetails.m_NormalGameObject) {
            m_NormalAnimator = m_InvincibilityDetails.m_NormalGameObject.GetComponent<NewHeroAnimator>();
        }

        if (m_InvincibilityDetails.m_InvincibleGameObject) {
            m_InvincibleAnimator = m_InvincibilityDetails.m_InvincibleGameObject.GetComponent<NewHeroAnimator>();
        }

        m_StateManager = GetComponent<ControllerStateManager>();
        m_FlyingMovement = GetComponent<FlyingMovement>();
        m_ParticlesSoundsManager = GetComponent<ParticlesSoundsManager>();
        m_AudioSource = GetComponent<CustomAudioSource>();
        m_Controller = GetComponent<NewRaycastCharacterController>();

        m_SkillEvent = new GameEvent();
        m_SkillEventData = new PlayerSkillEventData();
        m_SkillEvent.m_Data = m_SkillEventData;
        m_SkillEvent.m_Type = GameEventType.e_PlayerTurnedInvincible;
        m_SkillEventData.m_Player = m_Controller;

        m_LevelProgressionManager = FindObjectOfType(typeof(LevelProgressionManager)) as LevelProgressionManager;
        m_CharacterBlink = GetComponent<CharacterBlink>();
        EventManager.Instance.RegisterListener(GameEventType.e_PlayerRespawn, ReceiveRespawnEvent);
    }

    void Update () {
        // Forces the normal form once on the first frame, with no sound or particles because the
        // flag is still set during the call.
        if (m_ResetInvincibleObject) {
            SwitchInvincible(false);
            m_ResetInvincibleObject = false;
        }

        // Activates when at least one unspent block of coins is available and the player is not
        // already invincible; raising the count afterwards marks those coins as spent.
        if (m_LevelProgressionManager != null && 
            m_LevelProgressionManager.TemporaryCoinsCollected - m_InvincibleCount * m_InvincibilityDetails.m_InvincibleNumberOfCoins >= 
            m_InvincibilityDetails.m_InvincibleNumberOfCoins && !m_StateManager.IsInvincible) {
            SwitchInvincible(true);
            m_InvincibleCount++;
        }

        if (m_StateManager.IsInvincible) {
            m_InvincibleTimer -= m_Controller.RealFrameTime;

            if (m_InvincibleTimer <= 0.0f) {
                // On expiry, a further unspent block renews the full time and spends that block
                // instead of switching back. With 10 per block and a count of 1, 20 coins
                // collected renews the time, while 19 ends it.
                if (m_LevelProgressionManager.TemporaryCoinsCollected - m_InvincibleCount * m_InvincibilityDetails.m_InvincibleNumberOfCoins >= 
                    m_InvincibilityDetails.m_InvincibleNumberOfCoins) {
                    m_InvincibleTimer = m_InvincibilityDetails.m_InvincibleTime;
                    m_InvincibleCount++;
                } else {
                    SwitchInvincible(false);
                }
            }
        }

        if (m_SwitchTimer > .0f) {
            m_SwitchTimer -= m_Controller.RealFrameTime;

            if (m_SwitchTimer <= 0.0f) {
                if (m_InvincibilityDetails.m_InvincibleParticles) {
                    m_InvincibilityDetails.m_InvincibleParticles.SetActive(false);
                }

                if (m_InvincibilityDetails.m_NormalParticles) {
                    m_InvincibilityDetails.m_NormalParticles.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing at all when no invincible GameObject is set.
    /// </summary>
    public void SwitchInvincible(bool isInvincible) {
        if (m_InvincibilityDetails.m_InvincibleGameObject != null) {
            bool balloon = false;
            Balloon.BalloonState balloonState = Balloon.BalloonState.e_Idle;
            float balloonTime = 0.0f;
            float balloonStateTime = 0.0f;
            float balloonOperationTime = 0.0f;
            bool balloonEmit = false;

            // An enabled balloon is disabled with its full state captured, because the Balloon
            // property points to the other form's balloon once IsInvincible changes. The captured
            // state is then handed to that new balloon below.
            if (Balloon != null && Balloon.IsEnabled) {
                Balloon.Disable(out balloonTime, out balloonStateTime, out balloonState, out balloonOperationTime, out balloonEmit);
                balloon = true;
            }

            bool bigFlame = false;

            // Emission is stopped on the old form's emitter; if it was on, it is switched on again
            // on the new form's emitter after the state change.
            if (smokeBig != null) {
                bigFlame = smokeBig.emit;
                smokeBig.emit = false;
            }

            m_StateManager.IsInvincible = isInvincible;

            if (bigFlame && smokeBig != null) {
                smokeBig.emit = true;
            }

            m_InvincibleAnimator.SetEnabled(isInvincible);
            m_NormalAnimator.SetEnabled(!isInvincible);

            if (balloon) {
                Balloon.Enable(balloonTime, balloonStateTime, balloonState, balloonOperationTime, balloonEmit);
            }

            if (isInvincible) {
                // The incoming model takes the outgoing model's rotation, so the facing carries
                // over between forms.
                m_InvincibilityDetails.m_InvincibleGameObject.transform.rotation = m_InvincibilityDetails.m_NormalGameObject.transform.rotation;

                m_InvincibleTimer = m_InvincibilityDetails.m_InvincibleTime;
                m_AudioSource.PlayOneShot(m_InvincibilityDetails.m_InvincibleSound);

                if (m_InvincibilityDetails.m_InvincibleParticlesPrefab != null) {
                    // Invincible particles are taken from the pool at the player's position, and
                    // the instance is stored so Update can deactivate it after m_SwitchTime.
                    m_InvincibilityDetails.m_InvincibleParticles = ObjectPool.Instance.Instantiate(m_InvincibilityDetails.m_InvincibleParticlesPrefab, transform.position, Quaternion.identity);
                    m_InvincibilityDetails.m_InvincibleParticles.SetActive(true);
                }

                m_CharacterBlink.StartBlink(m_InvincibilityDetails.m_BlinkTime, m_InvincibilityDetails.m_InvincibleColor);
            }
            else {
                m_InvincibilityDetails.m_NormalGameObject.transform.rotation = m_InvincibilityDetails.m_InvincibleGameObject.transform.rotation;

                // Skipped during a reset, so startup and respawn return to normal without sound or
                // particles.
                if (!m_ResetInvincibleObject) {
                    m_AudioSource.PlayOneShot(m_InvincibilityDetails.m_NormalSound);

                    if (m_InvincibilityDetails.m_NormalParticlesPrefab != null) {
                        m_InvincibilityDetails.m_NormalParticles = ObjectPool.Instance.Instantiate(m_InvincibilityDetails.m_NormalParticlesPrefab, transform.position, Quaternion.identity);
                        m_InvincibilityDetails.m_NormalParticles.SetActive(true);
                    }
                }

                m_CharacterBlink.StopBlink();
            }

            m_SwitchTimer = m_InvincibilityDetails.m_SwitchTime;
            
            // ForceStateEvent is set only for this send so the state change is always announced,
            // then restored to its earlier value.
            bool forceEvent = m_StateManager.ForceStateEvent;
            m_StateManager.ForceStateEvent = true;
            m_StateManager.SendStateEvent();
            m_StateManager.ForceStateEvent = forceEvent;

            // Listeners receive the shared data object with the flag set to the new form.
            m_SkillEventData.m_IsSkillActivated = isInvincible;
            EventManager.Instance.SendEvent(m_SkillEvent);
        }
    }

    /// <summary>
    /// The flag is raised around the switch so the player returns to normal silently;
    /// m_InvincibleTimer and m_InvincibleCount are left unchanged.
    /// </summary>
    void ReceiveRespawnEvent(GameEventData data) {
        m_ResetInvincibleObject = true;
        SwitchInvincible(false);
        m_ResetInvincibleObject = false;
    }
}
