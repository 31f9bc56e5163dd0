using UnityEngine;

/// <summary>
/// Sits on one of the hero's models (normal or invincible) under a RaycastCharacterController and
/// plays the model's animation clip for each state the controller reports. The controller shows
/// one model at a time through SetEnabled.
/// </summary>
public class HeroAnimator : MonoBehaviour
{
	// Seconds to blend from one clip into the next.
	public float m_CrossFadeTime = 0.1f;
	
	private Animation m_Animation;
	private RaycastCharacterController m_Controller;
	
	private void Awake()
	{
		m_Animation = GetComponentInChildren<Animation>();
		m_Controller = GetComponentInParent<RaycastCharacterController>();
		if(m_Controller != null)
		{
			m_Controller.CharacterAnimationEvent += CharacterAnimationEvent;
		}
	}
	
	private void OnDestroy()
	{
		if(m_Controller != null)
		{
			m_Controller.CharacterAnimationEvent -= CharacterAnimationEvent;
		}
	}
	
	/// <summary>
	/// Shows or hides this model, with everything under it. A model shown again starts on the
	/// controller's current state.
	/// </summary>
	public void SetEnabled(bool isEnabled)
	{
		gameObject.SetActive(isEnabled);
		if(isEnabled && m_Controller != null)
		{
			PlayState(m_Animation, m_Controller.State, m_CrossFadeTime);
		}
	}
	
	private void CharacterAnimationEvent(CharacterState state, CharacterState previousState)
	{
		// A hidden model is not animated.
		if(gameObject.activeInHierarchy)
		{
			PlayState(m_Animation, state, m_CrossFadeTime);
		}
	}
	
	// Blends into the state's clip. States without a clip, or clips the model lacks, leave the
	// current one playing.
	internal static void PlayState(Animation animation, CharacterState state, float crossFadeTime)
	{
		string clipName = GetClipName(state);
		if(animation != null && clipName != null && animation.GetClip(clipName) != null)
		{
			animation.CrossFade(clipName, crossFadeTime);
		}
	}
	
	// The clip names are in AnimationConstants.
	internal static string GetClipName(CharacterState state)
	{
		switch(state)
		{
		case CharacterState.IDLE:
		case CharacterState.LEDGE_CLIMB_FINISHED:
			return AnimationConstants.IDLE;
		case CharacterState.WALKING:
		case CharacterState.WALKING_INVINCIBLE:
			return AnimationConstants.WALK;
		case CharacterState.RUNNING:
			return AnimationConstants.RUN;
		case CharacterState.SLIDING:
			return AnimationConstants.SLIDE3;
		case CharacterState.IDLE_EDGE:
			return AnimationConstants.IDLE_EDGE;
		case CharacterState.START:
			return AnimationConstants.START_ANIMATION;
		case CharacterState.AIRBORNE:
			return AnimationConstants.AIRBORNE;
		case CharacterState.FALLING:
			return AnimationConstants.FALL;
		case CharacterState.AIRBORNE_CROUCH:
			return AnimationConstants.AIRBORNE_CROUCH;
		case CharacterState.SLOPE_SLIDING:
			return AnimationConstants.SLOPE_SLIDE;
		case CharacterState.WALL_SLIDING:
			return AnimationConstants.WALL_SLIDE;
		case CharacterState.DEATH:
			return AnimationConstants.DEATH;
		case CharacterState.CROUCHING:
			return AnimationConstants.CROUCH;
		case CharacterState.CROUCH_SLIDING:
			return AnimationConstants.GROUND_SLIDE;
		case CharacterState.HOLDING:
			return AnimationConstants.CLIMB_HOLD;
		case CharacterState.CLIMBING:
			return AnimationConstants.CLIMB;
		case CharacterState.CLIMB_TOP_OF_LADDER_UP:
		case CharacterState.CLIMB_TOP_OF_LADDER_DOWN:
		case CharacterState.LEDGE_CLIMBING:
		case CharacterState.LEDGE_CLIMBING_REVERSE:
			return AnimationConstants.LEDGE_CLIMB;
		case CharacterState.LEDGE_HANGING:
			return AnimationConstants.LEDGE_HANG;
		case CharacterState.ROPE_CLIMBING:
			return AnimationConstants.ROPE_CLIMB;
		case CharacterState.ROPE_HANGING:
			return AnimationConstants.ROPE_HANG;
		case CharacterState.ROPE_SWING:
			return AnimationConstants.ROPE_SWING;
		case CharacterState.JUMPING:
		case CharacterState.WALL_JUMPING:
			return AnimationConstants.JUMP;
		case CharacterState.DOUBLE_JUMPING:
			return AnimationConstants.DOUBLE_AIRBORNE;
		case CharacterState.PUSHING_IDLE:
			return AnimationConstants.PUSH_IDLE;
		case CharacterState.PUSHING:
			return AnimationConstants.PUSH;
		case CharacterState.PULLING:
			return AnimationConstants.PULL;
		case CharacterState.PUSHED_AWAY:
			return AnimationConstants.PUSHED_AWAY;
		case CharacterState.STUNNED:
			return AnimationConstants.STUN;
		case CharacterState.WON:
			return AnimationConstants.WIN;
		case CharacterState.FLYING_BALLOON:
			return AnimationConstants.BALLOON_IDLE;
		case CharacterState.DANCING:
			return AnimationConstants.DANCE;
		case CharacterState.BURNING:
			return AnimationConstants.BURNING;
		default:
			return null;
		}
	}
}
