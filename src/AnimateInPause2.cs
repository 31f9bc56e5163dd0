using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimateInPause2 : MonoBehaviour
{
	public bool IsPlaying
	{
		get{ return isPlaying; }
	}
	/// <summary>
	/// Time.deltaTime doesn't work when the app 
	/// gets out of focus due to user pressing the home button, 
	/// therefore we need ourselves to store the delay that 
	/// occured in between the last frame and the current frame.
	/// </summary>
	private float _timeAtLastFrame = 0f;
	private float _timeAtCurrentFrame = 0f;
	float deltaTime = 0f;

    /// <summary>
    /// Scales real time before it advances the clip: 1 s of real time moves the clip 0.14 s.
    /// </summary>
    private float m_AnimationSpeed = 140.0f/1000.0f;
	#region PRIVATE MEMBERS
	
	AnimationState _currState;

	private bool isPlaying = false;

	private float _startTime;

	private float _accumTime;
	#endregion

	// Update is called once per frame
	void Update()
	{
		_timeAtCurrentFrame = Time.realtimeSinceStartup;
		// Unless PlayAnimation has set _timeAtLastFrame, the first delta is the whole time since startup, because it starts at 0.
		deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
		_timeAtLastFrame = _timeAtCurrentFrame;

		if(isPlaying)
		{
			AnimationUpdate();
		}
	}	

	void AnimationUpdate()
	{
		_currState.time += deltaTime * m_AnimationSpeed;

        // Plays once: when the time reaches the clip length, the state is disabled and playback
        // stops.
        if(_currState.time >= _currState.length)
		{
			OnAnimationCompleted();

			_currState.enabled = false;
			isPlaying = false;
		}
	}
	
	public void PlayAnimation(string suffix)
	{
		_currState = animation[suffix];
		_currState.weight = 1.0f;
		_currState.blendMode = AnimationBlendMode.Blend;
		_currState.wrapMode = WrapMode.Once;
		_currState.time = 0.0f;
		_currState.enabled = true;
		_timeAtLastFrame = Time.realtimeSinceStartup;

		isPlaying = true;
	}

	internal void OnAnimationCompleted()
	{
	}

}
