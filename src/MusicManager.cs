using UnityEngine;

/// <summary>
/// Plays the music on the main camera's AudioSource. A new clip fades the current music out, then
/// fades itself in; a null clip only fades the music out. While the player is inside a music zone
/// (MusicChangeTriggerManager on the player) the zone's clip plays, and outside every zone the clip
/// the AudioSource started with. The music plays at the AudioSource's own volume times the options
/// menu's music volume (GameSettings.TempMusicVolume), so the music slider is heard at once.
/// </summary>
public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Seconds to fade the music out, and again to fade the next clip in. Counted in real time, so
    /// fades go on while the game is paused.
    /// </summary>
    public float m_FadeTime = 1f;

    private AudioSource m_AudioSource;
    private MusicChangeTriggerManager m_MusicChangeTriggerManager;

    // The clip the AudioSource started with, played outside the music zones.
    private AudioClip m_LevelMusic;

    // The clip that should be playing once the fades are done; null for silence.
    private AudioClip m_TargetClip;

    // The AudioSource's own volume, before the fades and the music volume of the options.
    private float m_Volume;

    // How far the current clip is faded in, from 0 (silent) to 1.
    private float m_Fade = 1f;

    private bool m_FadingIn = false;

    private void Start()
    {
        m_AudioSource = GetComponent<AudioSource>();
        m_LevelMusic = m_AudioSource.clip;
        m_TargetClip = m_LevelMusic;
        m_Volume = m_AudioSource.volume;

        // The zone manager is on the player. Scenes without one (no player, or the older
        // controller) only play what FadeInToAudioClip is given.
        m_MusicChangeTriggerManager = FindObjectOfType<MusicChangeTriggerManager>();
    }

    private void Update()
    {
        // The flag is cleared right after use, as the camera does with its trigger manager, so one
        // zone change asks for its clip once.
        if (m_MusicChangeTriggerManager != null && m_MusicChangeTriggerManager.ChangedMusicTrigger)
        {
            m_MusicChangeTriggerManager.ChangedMusicTrigger = false;

            if (m_MusicChangeTriggerManager.MusicTrigger != null)
            {
                FadeInToAudioClip(m_MusicChangeTriggerManager.MusicTrigger.m_MusicToPlay);
            }
            else
            {
                FadeInToAudioClip(m_LevelMusic);
            }
        }

        float fadeStep = FrameTimeManager.FrameTimeIgnoreTimeScale / m_FadeTime;

        if (m_AudioSource.clip != m_TargetClip)
        {
            // Fade the current clip out; once silent, swap to the target clip and fade it in.
            m_Fade = Mathf.Max(m_Fade - fadeStep, 0f);
            if (m_Fade <= 0f)
            {
                m_AudioSource.Stop();
                m_AudioSource.clip = m_TargetClip;
                if (m_TargetClip != null)
                {
                    m_AudioSource.Play();
                    m_FadingIn = true;
                }
            }
        }
        else if (m_FadingIn)
        {
            m_Fade = Mathf.Min(m_Fade + fadeStep, 1f);
            if (m_Fade >= 1f)
            {
                m_FadingIn = false;
            }
        }

        m_AudioSource.volume = m_Volume * m_Fade * GameSettings.Instance.TempMusicVolume;
    }

    /// <summary>
    /// Fades the music over to clip, or out when clip is null. Asking for the clip already playing
    /// changes nothing, except that a fade out of it turns back into a fade in.
    /// </summary>
    public void FadeInToAudioClip(AudioClip clip)
    {
        m_TargetClip = clip;

        if (m_AudioSource.clip == m_TargetClip && m_TargetClip != null)
        {
            // Back to the clip that is still playing: fade up again from wherever it is.
            m_FadingIn = true;
        }
        else
        {
            m_FadingIn = false;
        }
    }
}
