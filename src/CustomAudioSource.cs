using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Audio source to be added to gameobject to manage its sfx
/// </summary>
public class CustomAudioSource : MonoBehaviour 
{
	/// <summary>
	/// Initial sound to play
	/// </summary>
	public AudioClip m_InitialClip = null;

	/// <summary>
	/// Flag used to set whether the initial sound is to be played in loop or once only
	/// </summary>
	public bool m_LoopInitialSound = false;

    /// <summary>
    /// Time used to fade clips in and out when they are played or stopped
    /// </summary>
    public float m_FadeInTime = 0.3f;

	/// <summary>
	/// Audio source component to use to manage all custom sfx
	/// </summary>
	private AudioSource m_AudioSource = null;

    /// <summary>
    /// Timers to store when a sound was played as well as its volume
    /// </summary>
    private List<float> m_SoundsPlayingTimer;

    /// <summary>
    /// List of AudioClips registered as soundtracks
    /// </summary>
    private List<AudioClip> m_Sounds;

    /// <summary>
    /// List of registered sounds (using different AudioSources)
    /// </summary>
    private List<AudioSource> m_SoundAudioSources;

    /// <summary>
    /// Current volumes of all audio clips
    /// </summary>
    private List<float> m_AudioSourceVolumePercentages;

    /// <summary>
    /// Time to take to fade out a sound track
    /// </summary>
    private List<float> m_AudioSourceFadeTime;

    /// <summary>
    /// Flags used to control fades at the individual audio source level. 
    /// </summary>
    private List<bool> m_AudioSourceFadingIn;

    /// <summary>
    /// Timers used to control fades at the individual audio source level. 
    /// </summary>
    private List<float> m_AudioSourceFadeTimer;

    /// <summary>
    /// Flag stored upon pausing a scene to indicate whether a clip was playing, or if its volume was faded out
    /// </summary>
    private List<bool> m_AudioSourceWasPlaying;

    /// <summary>
    /// Variable containing our custom handling of audio sync with time scale effects
    /// </summary>
    private float m_PreviousTimeScale = 0f;

    /// <summary>
    /// Flag to determine whether audio volumes are kept at the appropriate levels or not
    /// </summary>
    private bool m_IsEnabled = true;

    /// <summary>
    /// Getter and Setter of our Enabled flag, currently used to keep sounds playing in overworld but 
    /// without affecting music volume or affecting sfx when a minigame is taking place
    /// </summary>
    public bool Enabled 
    {
        get 
        {
            return m_IsEnabled;
        }
        set
        {
            m_IsEnabled = value;
        }
    }

	/// <summary>
	/// Managed start, called in the first frame of the object containing this component
	/// </summary>
	private void Start() 
	{
		//Save our audio source a member variable for easier access
		m_AudioSource = GetComponent<AudioSource>();

        //Create our needed structures for sound managing
        m_SoundsPlayingTimer = new List<float>();
        // All eight lists are parallel and indexed by clip position in m_Sounds, so every add or
        // removal must touch each of them in the same order.
        m_Sounds = new List<AudioClip>();
        m_SoundAudioSources = new List<AudioSource>();
        m_AudioSourceWasPlaying = new List<bool>();
        m_AudioSourceVolumePercentages = new List<float>();
        m_AudioSourceFadeTime = new List<float>();
        m_AudioSourceFadingIn = new List<bool>();
        m_AudioSourceFadeTimer = new List<float>();
        
        //Play initial sound
		PlayInitialSound();

        //Initialize our previous time scale variable
        m_PreviousTimeScale = Time.timeScale;
	}

    private void OnEnable()
    {
        //Reset sounds
        if(m_AudioSource != null)
        {
            // m_AudioSource is only null before Start has run, so this skips the first enable and
            // replays the initial sound only on later re-enables.
            PlayInitialSound();
        }
    }

	/// <summary>
	/// Method that will play the initial clip when the scene/component is loaded,
	/// the way it will be played depends on flag if sound is to be looped or not
	/// </summary>
	private void PlayInitialSound()
	{
		if(m_InitialClip != null)
		{
			//Clip is to be played in loop, so call Play
			if(m_LoopInitialSound)
			{
				// A looped clip goes through Play, which registers it with its own AudioSource so
				// the loop flag can be set on it.
				Play(m_InitialClip, true);
			}

			//Clip would be played only once on beginning of the scene
			else
			{
                // A one-shot initial clip is registered without its own source and played through
                // the shared m_AudioSource.
                PlayOneShotOverride(m_InitialClip);
			}
		}
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	private void Update() 
	{
        //If the timescale is set to 0, time is considered to remain stopped even when new frames are requested
        //so treat this as a pause, reasoning that no scene will run indefinitely with no time actually running
        if(Time.timeScale == 0)
        {
            //If the previous frame wasn't considered as paused, then it means we just transitioned to a pause state
            if(m_PreviousTimeScale != 0)
            {
                // Pause runs only on the frame timeScale drops to 0, so the stored was-playing
                // flags are taken once and not overwritten while paused.
                PauseSounds();
            }
        }
        //Time scale is different from 0, so we know we're in (or entered) a running state
        else
        {
            //Check if we just resume a pause state from a previous frame, then play all sounds
            if(m_PreviousTimeScale == 0)
            {
                // Resume runs only on the first running frame after a pause and replays only the
                // sources flagged as playing at pause time.
                ResumeSounds();
            }

            //Update timers
            for (int i = 0; i < m_SoundsPlayingTimer.Count; ++i)
            {
                //Play the sound for a simple timer
                m_SoundsPlayingTimer[i] -= Time.deltaTime;

                // Entries registered without their own source hold null here; their timer still
                // counts down, but only dedicated sources get fades and volume.
                if (m_SoundAudioSources[i] != null && m_SoundAudioSources[i].isPlaying)
                {
                    //Reset the clip to play it again, since time has passed for another iteration
                    if (m_SoundsPlayingTimer[i] <= 0 && m_SoundAudioSources[i].loop)
                    {
                        // A looping source restarts its timer at the clip length so IsPlaying
                        // keeps returning true across iterations.
                        m_SoundsPlayingTimer[i] = m_Sounds[i].length;
                    }

                    //Control fade out time
                    if(Enabled)
                    {
                        if (m_AudioSourceFadeTimer[i] > 0)
                        {
                            m_AudioSourceFadeTimer[i] -= Time.deltaTime;

                            if (m_AudioSourceFadingIn[i] == true)
                            {
                                //Calculate the percentage of the volume of this sound track with regards to the audio source in general
                                m_AudioSourceVolumePercentages[i] = 1 - Mathf.Clamp01(m_AudioSourceFadeTimer[i] / m_AudioSourceFadeTime[i]);
                            }
                            else
                            {
                                //Calculate the percentage of the volume of this sound track with regards to the audio source in general
                                m_AudioSourceVolumePercentages[i] = Mathf.Clamp01(m_AudioSourceFadeTimer[i] / m_AudioSourceFadeTime[i]);
                            }

                            //If it's time to turn off the sound (that is, a fade out), then stop it
                            if (m_AudioSourceFadeTimer[i] <= 0 && m_AudioSourceFadingIn[i] == false)
                            {
                                // A finished fade-out stops the source and clears its was-playing
                                // flag so a later resume does not restart it.
                                m_SoundsPlayingTimer[i] = 0f;
                                m_SoundAudioSources[i].Stop();
                                m_AudioSourceWasPlaying[i] = false;
                                m_SoundAudioSources[i].loop = false;
                            }
                        }

                        //Calculate the final volume of the sound
                        m_SoundAudioSources[i].volume = m_AudioSourceVolumePercentages[i] * m_AudioSource.volume * GameSettings.Instance.TempSFXVolume;
                    }
                    else
                    {
                        // While disabled, volume eases toward 0 by a fraction of deltaTime each
                        // frame instead of cutting off.
                        m_SoundAudioSources[i].volume = Mathf.Lerp(m_SoundAudioSources[i].volume, 0.0f, Time.deltaTime);
                    }
                }
            }
        }

        //Store previous time
        m_PreviousTimeScale = Time.timeScale;
	}

	/// <summary>
	/// Method that registers a new clip into this manager to keep all its information at hand
	/// </summary>
    /// <param name="clip"> Clip to register.</param>
    /// <param name="createNewSource"> Sometimes we need to create a new source for the clip to not 
    /// mess up with other sounds that are already in the same audio source component.</param>
	public void RegisterClip(AudioClip clip, bool createNewSource)
	{
        if (clip != null)
        {
            //Check if the clip is already registered
            if (!m_Sounds.Contains(clip))
            {
                //Add clip and its timer
                m_Sounds.Add(clip);
                // Every parallel list gets its entry here, so indices stay aligned with m_Sounds.
                m_SoundsPlayingTimer.Add(0);

                //Initial volume percentage is 0
                m_AudioSourceVolumePercentages.Add(0);

                //Initialize  fade variables
                m_AudioSourceFadeTimer.Add(0);
                m_AudioSourceFadeTime.Add(0);
                m_AudioSourceFadingIn.Add(false);

                //Initial value is false
                m_AudioSourceWasPlaying.Add(false);

                //Check if a new audio source is to be created (if sound is not in same source as another one)
                if (!createNewSource)
                {
                    //Add a null placeholder
                    m_SoundAudioSources.Add(null);
                }
                else
                {
                    //Now, we are going to create a new audio source to play this clip independently from all others
                    AudioSource newSource = this.gameObject.AddComponent<AudioSource>();

                    //Copy all properties from the clip playing audio source to this new component, this should be 
                    //temporary, so we're not worried about performance
                    Type type = newSource.GetType();

                    //Make sure we're accessing the right same exact type to use its fields
                    if (type == m_AudioSource.GetType())
                    {
                        //Get all properties of the audiosource class
                        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                        // DeclaredOnly limits the copy to members declared on the AudioSource type
                        // itself.
                        PropertyInfo[] properties = type.GetProperties(flags);

                        foreach (PropertyInfo p in properties)
                        {
                            //Copy all properties
                            if (p.CanWrite && 
                                !p.Name.Equals("rolloffFactor") && 
                                !p.Name.Equals("maxVolume") && 
							    !p.Name.Equals("minVolume"))
                            {
                                try
                                {
                                    p.SetValue(newSource, p.GetValue(m_AudioSource, null), null);
                                }
                                catch { }
                            }
                        }

						//Get all fields of the audiosource class
						FieldInfo[] fields = type.GetFields(flags);

						foreach (FieldInfo f in fields)
						{
							//Get field
							f.SetValue(newSource, f.GetValue(m_AudioSource));
						}
                    }

                    newSource.clip = clip;
                    // The new source starts silent; Update raises its volume as the fade-in
                    // proceeds.
                    newSource.volume = 0;
                    m_SoundAudioSources.Add(newSource);
                }
            }
        }
	}

	/// <summary>
	/// Method that plays a clip once or does nothing if that clip is already played on background
	/// </summary>
	/// <param name="clip">Sound to play.</param>
	public void PlayOneShot(AudioClip clip)
	{
        if (clip != null)
        {
            // A clip first seen here is registered without its own source and played through the
            // shared m_AudioSource.
            int clipIndex = GetClipIndex(clip, false);
            if (clipIndex != -1)
            {
                //By default, overriding time in queue is not allowed
                PlayOneShot(clipIndex, false);
            }
        }
	}

	/// <summary>
	/// Method that overrides if sound can be played even if it is already playing in background
	/// </summary>
	/// <param name="clip">Sound to play.</param>
	public void PlayOneShotOverride(AudioClip clip)
	{
        if (clip != null)
        {
            int clipIndex = GetClipIndex(clip, false);
            if (clipIndex != -1)
            {
                //By default, overriding time is allowed
                PlayOneShot(clipIndex, true);
            }
        }
	}

	/// <summary>
	/// Method that will play a sound
	/// </summary>
	/// <param name="clipIndex">Index of the clip in the clips vector.</param>
	/// <param name="overrideTimer">If true, overrides time in which the clip is played.</param>
	private void PlayOneShot(int clipIndex, bool overrideTimer)
    {
        // While disabled nothing starts, but sounds already playing keep running and fade toward
        // silence in Update.
        if(!Enabled)
        {
            return;
        }

        if (m_SoundAudioSources[clipIndex] == null)
        {
            //If sound is either overriding its timer (even in background), is not playing,
            //or both, then play it
            if (overrideTimer || !IsPlaying(clipIndex))
            {
                //Play sound
                m_AudioSource.PlayOneShot(m_Sounds[clipIndex], m_AudioSource.volume * GameSettings.Instance.TempSFXVolume);

                //Set its timer to its length
                m_SoundsPlayingTimer[clipIndex] = m_Sounds[clipIndex].length;
            }
        }
        else
        {
            //If sound is either overriding its timer (even in background), is not playing, audiosource
            //is not fading, or fade timer is equal to 0 (duh..), then play it
            if (overrideTimer || !IsPlaying(clipIndex) || !m_AudioSourceFadingIn[clipIndex] || m_AudioSourceFadeTime[clipIndex] == 0)
            {
                //Play sound
                m_SoundAudioSources[clipIndex].Play();

                //Set its volume percentage to 0, since it could have stopped while fading in
                m_SoundAudioSources[clipIndex].volume = 0.0f;

                //Set to play this sound if wasn't playing before by pausing, so it can be paused
                //and resumed as intended
                m_AudioSourceWasPlaying[clipIndex] = true;

                //Reset fade timers
                m_AudioSourceFadeTime[clipIndex] = m_FadeInTime;
                // Starting the fade timer at the remaining time of a previous fade keeps the
                // volume continuous when a fade-out is reversed into a fade-in.
                m_AudioSourceFadeTimer[clipIndex] = m_FadeInTime - m_AudioSourceFadeTimer[clipIndex];
                m_AudioSourceFadingIn[clipIndex] = true;

                //With no fade time the sound starts at full volume
                if (m_FadeInTime == 0)
                {
                    m_AudioSourceVolumePercentages[clipIndex] = 1f;
                }

                //Store that this sound was played
                m_SoundsPlayingTimer[clipIndex] = m_Sounds[clipIndex].length;
            }
        }
	}

	/// <summary>
	/// Play the specified clip and loop flag.
	/// </summary>
	/// <param name="clip">Sound to play.</param>
    /// <param name="looping">Sound is looped or not.</param>
	public void Play(AudioClip clip, bool looping)
	{
        if (!Enabled)
        {
            return;
        }

        if (clip != null)
        {
            // Play always asks for a dedicated source because it sets the loop flag on
            // m_SoundAudioSources for this index.
            int clipIndex = GetClipIndex(clip, true);
            if (clipIndex != -1)
            {
                Play(clipIndex, looping);
            }
        }
	}

	/// <summary>
	/// Play the specified clip, optionally loop it, and optionally override timer if already playing.
	/// </summary>
	/// <param name="clipIndex">Clip index.</param>
	/// <param name="looping">Flag to determine if clip is to be looped or not.</param>
	private void Play(int clipIndex, bool looping)
	{
		//Call OneShot and do all the other stuff (its index is already known)
		PlayOneShot(clipIndex, false);
        // Only a clip registered with its own source can have its loop flag set.
        if (m_SoundAudioSources[clipIndex] != null)
        {
            m_SoundAudioSources[clipIndex].loop = looping;
        }
	}

	/// <summary>
	/// Method that stops a sound if it's playing or nto 
	/// </summary>
	/// <param name="clip">Sound to stop.</param>
	public void Stop(AudioClip clip)
	{
        if (clip != null)
        {
            int clipIndex = GetClipIndex(clip, true);
            // Only clips with their own source and a running timer can be stopped; shared
            // one-shots play to their end.
            if (clipIndex != -1 && m_SoundAudioSources[clipIndex] != null && IsPlaying(clipIndex))
            {
                //Check if sound is fading in or has no fade in       
                if (m_AudioSourceFadingIn[clipIndex] == true || m_AudioSourceFadeTime[clipIndex] == 0)
                {
                    // With no fade time the source stops at once, since the fade formula would
                    // divide by a fade time of 0.
                    if (m_FadeInTime == 0)
                    {
                        //Null out the clip
                        m_SoundsPlayingTimer[clipIndex] = 0f;

                        //Stop audio source directly
                        m_SoundAudioSources[clipIndex].Stop();
                        m_SoundAudioSources[clipIndex].loop = false;
                    }
                    else
                    {
                        //Fading out complexities
                        m_AudioSourceFadeTime[clipIndex] = m_FadeInTime;
                        // Mirrors the fade-in reversal so the volume falls from its current level
                        // without a jump.
                        m_AudioSourceFadeTimer[clipIndex] = m_FadeInTime - m_AudioSourceFadeTimer[clipIndex];
                        m_AudioSourceFadingIn[clipIndex] = false;
                    }
                }
            }
        }
	}

    /// <summary>
    /// Stop all registered sounds for a clean finish on any scene
    /// </summary>
    public void StopAllSounds()
    {
        if (m_SoundAudioSources != null)
        {
            for (int i = 0; i < m_SoundAudioSources.Count; ++i)
            {
                if (m_SoundAudioSources[i] != null)
                {
                    m_SoundAudioSources[i].Stop();
                    m_AudioSourceWasPlaying[i] = false;
                }
                // Timers are cleared even for shared-source entries so IsPlaying reports false for
                // them.
                m_SoundsPlayingTimer[i] = 0f;
            }
        }
    }

	/// <summary>
	/// Method that retrieves the index of a clip if it's contained in the audio source, 
	/// and if not adds it to the audio manager
	/// </summary>
	/// <returns>The clip index.</returns>
	/// <param name="clip">Clip to retrieve index from.</param>
    /// <param name="createNewSource"> Sometimes we need to create a new source for the clip to not 
    /// mess up with other sounds that are already in the same audio source component.</param>
	private int GetClipIndex(AudioClip clip, bool createNewSource)
	{
        if (m_Sounds != null)
        {
            //If the sound is not registered, add it
            if (!m_Sounds.Contains(clip))
            {
                RegisterClip(clip, createNewSource);
            }

            // IndexOf returns -1 only if registration was skipped, as it is for a null clip.
            return m_Sounds.IndexOf(clip);
        }

        return -1;
	}

	/// <summary>
	/// Method that determines if clip is playing
	/// </summary>
	/// <returns><c>true</c>, if clip is playing, <c>false</c> otherwise.</returns>
	/// <param name="clipIndex">Clip index.</param>
	private bool IsPlaying(int clipIndex)
	{
		//Simply check the clip timer against 0
		return m_SoundsPlayingTimer[clipIndex] > 0;
	}

    /// <summary>
    /// Method that determines if a clip is playing 
    /// </summary>
    /// <param name="clip">Clip to check if is playing.</param>
    public bool IsPlaying(AudioClip clip)
    {
        // This registers an unknown clip with its own AudioSource as a side effect of the query.
        int clipIdx = GetClipIndex(clip, true);
        return clipIdx >= 0 && IsPlaying(clipIdx);
    }

    /// <summary>
    /// Turn OFF all sound registered in this manager
    /// </summary>
    private void OnDisable()
    {
        if (m_SoundAudioSources != null)
        {
            for (int i = 0; i < m_SoundAudioSources.Count; ++i)
            {
                if (m_SoundAudioSources[i] != null)
                {
                    m_SoundAudioSources[i].Stop();
                    m_AudioSourceWasPlaying[i] = false;
                }
                m_SoundsPlayingTimer[i] = 0f;
                // Clearing the fade timer stops a half-finished fade from resuming on re-enable.
                m_AudioSourceFadeTimer[i] = 0f;
            }
        }
    }

    /// <summary>
    /// Method that pauses all sounds from playing
    /// </summary>
    private void PauseSounds()
    {
        if (m_SoundAudioSources != null)
        {
            for (int i = 0; i < m_SoundAudioSources.Count; ++i)
            {
                if (m_SoundAudioSources[i] != null)
                {
                    //Store if the sound was playing
                    m_AudioSourceWasPlaying[i] = m_SoundAudioSources[i].isPlaying;

                    //Pause it
                    m_SoundAudioSources[i].Pause();
                }
            }
        }
    }

    /// <summary>
    /// Method that resumes playing all sounds 
    /// </summary>
    private void ResumeSounds()
    {
        if (m_SoundAudioSources != null)
        {
            for (int i = 0; i < m_SoundAudioSources.Count; ++i)
            {
                if (m_SoundAudioSources[i] != null)
                {
                    //If the sound was playing, re-play it
                    if (m_AudioSourceWasPlaying[i])
                    {
                        m_SoundAudioSources[i].Play();
                    }
                }
            }
        }
    }
}
