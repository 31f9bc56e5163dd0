/*
 * Tracks which music trigger volume the player is in, allowing two triggers to overlap. The first
 * trigger entered becomes current, and another one entered while a trigger is current waits as the
 * potential trigger. The potential trigger takes over when the current one is exited.
 * ChangedMusicTrigger is set on every takeover and is never cleared here. Update clears the
 * per-frame flags, so only the first enter call and the first exit call in each frame are handled.
 */
using UnityEngine;

public class MusicChangeTriggerManager : MonoBehaviour {

    MusicChangeTrigger m_PotentialMusicTrigger;

    MusicChangeTrigger m_MusicTrigger;

    public bool ChangedMusicTrigger { get; set; }

    public MusicChangeTrigger MusicTrigger {
        get {
            return m_MusicTrigger;
        }
    }

    bool m_TriggerEnteredThisUpdate = false, m_TriggerExitedThisUpdate = false;

	void Update () {
        m_TriggerEnteredThisUpdate = false;
        m_TriggerExitedThisUpdate = false;
	}

    public void EnterPotentialMusicTrigger(MusicChangeTrigger musicTrigger) {
        if (!m_TriggerEnteredThisUpdate) {
            m_TriggerEnteredThisUpdate = true;

            if (m_MusicTrigger == null) {
                m_MusicTrigger = musicTrigger;
                ChangedMusicTrigger = true;
            }
            else if (m_MusicTrigger != musicTrigger) {
                m_PotentialMusicTrigger = musicTrigger;
            }
        }
    }

    public void ExitPotentialMusicTrigger(MusicChangeTrigger musicTrigger) {
        if (!m_TriggerExitedThisUpdate) {
            m_TriggerExitedThisUpdate = true;

            // Leaving the current trigger promotes the waiting one, which may be null and so leave
            // no current trigger.
            if (m_MusicTrigger == musicTrigger) {
                m_MusicTrigger = m_PotentialMusicTrigger;
                ChangedMusicTrigger = true;

                m_PotentialMusicTrigger = null;
            }
            else if (m_PotentialMusicTrigger == musicTrigger) {
                m_PotentialMusicTrigger = null;
            }
        }
    }

    /// <summary>
    /// Clears both triggers without setting ChangedMusicTrigger.
    /// </summary>
    public void ExitMusicTrigger() {
        m_MusicTrigger = null;
        m_PotentialMusicTrigger = null;
    }
}
