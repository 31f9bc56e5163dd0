using UnityEngine;

/// <summary>
/// Loops a clip by driving its normalized time from real time, so it keeps moving while the game is
/// paused.
/// </summary>
[RequireComponent(typeof(Animation))]
public class AnimateInPause : MonoBehaviour
{
	/// <summary>
	/// Time.deltaTime doesn't work when the app 
	/// gets out of focus due to user pressing the home button, 
	/// therefore we need ourselves to store the delay that 
	/// occured in between the last frame and the current frame.
	/// </summary>
	private float _timeAtLastFrame = 0f;
	private float _timeAtCurrentFrame = 0f;
	float deltaTime = 0f;

	#region PRIVATE MEMBERS
	
	AnimationState _currState;

	private bool isPlaying = false;

	private float _startTime;

	private float _accumTime;
	#endregion

	// Use this for initialization
	void Start()
	{
		// Requires a state named "idle" on the Animation component.
		PlayAnimation("idle");
	}
	
	// Update is called once per frame
	void Update()
	{
		_timeAtCurrentFrame = Time.realtimeSinceStartup;
		// The first delta is the whole time since startup, because _timeAtLastFrame starts at 0.
		deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
		_timeAtLastFrame = _timeAtCurrentFrame;

		if(isPlaying)
		{
			AnimationUpdate();
		}
	}	

	void AnimationUpdate()
	{
		_accumTime += deltaTime;
		// Example: a 2 s clip after 3 s accumulated gives 1.5; Loop wrap mode maps it back into
		// the clip.
		_currState.normalizedTime = _accumTime/_currState.length;
	}
	
	public void PlayAnimation(string suffix)
	{
		_accumTime = 0.0f;
		
		_currState = animation[suffix];
		_currState.weight = 1.0f;
		_currState.blendMode = AnimationBlendMode.Blend;
		_currState.wrapMode = WrapMode.Loop;
		_currState.normalizedTime = 0.0f;
		_currState.enabled = true;

		isPlaying = true;
	}

	internal void OnAnimationCompleted()
	{
	}

}
