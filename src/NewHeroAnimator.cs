using UnityEngine;

/// <summary>
/// Sits on one of the hero's models (normal or invincible) under a NewRaycastCharacterController
/// and plays the model's animation clip for each state its ControllerStateManager reports. The
/// InvincibilityManager shows one model at a time through SetEnabled.
/// </summary>
public class NewHeroAnimator : MonoBehaviour
{
	// Seconds to blend from one clip into the next.
	public float m_CrossFadeTime = 0.1f;
	
	private Animation m_Animation;
	private ControllerStateManager m_StateManager;
	
	private void Awake()
	{
		m_Animation = GetComponentInChildren<Animation>();
		m_StateManager = GetComponentInParent<ControllerStateManager>();
		if(m_StateManager != null)
		{
			m_StateManager.RegisterStateEventListener(CharacterStateEvent);
		}
	}
	
	private void OnDestroy()
	{
		if(m_StateManager != null)
		{
			m_StateManager.RemoveStateEventListener(CharacterStateEvent);
		}
	}
	
	/// <summary>
	/// Shows or hides this model, with everything under it. A model shown again starts on the
	/// character's current state.
	/// </summary>
	public void SetEnabled(bool isEnabled)
	{
		gameObject.SetActive(isEnabled);
		if(isEnabled && m_StateManager != null)
		{
			HeroAnimator.PlayState(m_Animation, m_StateManager.State, m_CrossFadeTime);
		}
	}
	
	private void CharacterStateEvent(CharacterState state, CharacterState previousState)
	{
		// A hidden model is not animated.
		if(gameObject.activeInHierarchy)
		{
			HeroAnimator.PlayState(m_Animation, state, m_CrossFadeTime);
		}
	}
}
