/*
 * Plays a timed start sequence before the player can move. Start locks the player's movement.
 * Update then steps through m_StartTextures every m_TimeBetweenTexts seconds of the player's real
 * frame time, setting each sprite, scale and sound. After the last one, it unlocks movement, hides
 * the sprite and disables itself.
 */
using UnityEngine;

public class StartCountdown : MonoBehaviour
{
	public float m_TimeBetweenTexts = 1.0f;
	/// <summary>
	/// m_TextureScales and m_Audioclips are read at the same index, so each needs at least as many
	/// entries as this array.
	/// </summary>
	public string[] m_StartTextures;
	public Vector3[] m_TextureScales;
	public AudioClip[] m_Audioclips;
	
	private int m_TextToDisplay;
	private float m_Timer;
	
	private UISprite m_Sprite;
	private MonoBehaviour m_Player;
    private CustomAudioSource m_AudioSource;
	
	void Start()
	{
		m_Player = GetComponentInParent<CameraFollow4>().Player;
        m_AudioSource = GetComponent<CustomAudioSource>();
		
		m_Sprite = GetComponent<UISprite>();
		// Starting at -1 with the timer at zero makes the first Update show entry 0 at once.
		m_TextToDisplay = -1;
		
		EnableMovement(false);
	}
	
	void Update()
	{
	    float frameTime = 0.0f;
        // Any player that is not a RaycastCharacterController is cast to
        // NewRaycastCharacterController.
        if(m_Player is RaycastCharacterController)
        {
            frameTime = ((RaycastCharacterController)m_Player).RealFrameTime;
        }else
        {
            frameTime = ((NewRaycastCharacterController)m_Player).RealFrameTime;
        }
		
		m_Timer -= frameTime;
		if(m_Timer <= 0.0f)
		{
			m_Timer = m_TimeBetweenTexts;
			
			++m_TextToDisplay;
			if(m_TextToDisplay >= m_StartTextures.Length)
			{
				EnableMovement(true);
				m_Sprite.enabled = false;
				// Disabling the component stops Update, so movement is unlocked only once.
				this.enabled = false;
			}
			else
			{
				SetLabelTexture();
			}
		}
	}
	
	private void SetLabelTexture()
	{
		m_Sprite.spriteName = m_StartTextures[m_TextToDisplay];
		transform.localScale = m_TextureScales[m_TextToDisplay];
		
        m_AudioSource.PlayOneShot(m_Audioclips[m_TextToDisplay]);
	}
	
	private void EnableMovement(bool canMove)
	{
        if(m_Player is RaycastCharacterController)
		{
			((SimpleCharacterInput)((RaycastCharacterController)m_Player).characterInput).isAllowtoRun = canMove;
		}else
		if(m_Player is NewRaycastCharacterController)
		{
			(((NewRaycastCharacterController)m_Player).ComponentCache.RetrieveComponent<NewSimpleCharacterInput>()).isAllowtoRun = canMove;
		}
	}
}
