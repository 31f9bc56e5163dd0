/*
 * Animates a popup: SetOpen(true) places it over a target object at zero scale and alpha, and each
 * Update then eases position, scale and alpha toward their goals, with an
 * overshoot-then-undershoot bounce in scale. Closing eases it back to the start point and zero
 * scale; at alpha 0 the panel is disabled and the object deactivated. Start registers the popup
 * with UIManager and caches the panel, colliders, audio source and optional FitToScreen, which
 * SetOpen needs to have run first.
 */
using UnityEngine;

public class WorldMapPopup : MonoBehaviour {

	private bool m_Open;
	private bool m_HasScaledUp = false;
	private bool m_HasScaledDown = false;
	
	/// <summary>
	/// Far-off start point, kept until SetOpen computes the real one; Start zeroes its z.
	/// </summary>
	private Vector3 m_InitialPosition = Vector3.one*10000f;
	public Vector3 m_FinalPosition = new Vector3(0f, -100f, 0f);
	
	private float m_Speed = 15f;
	
	public GameObject m_ObjectWherePopsUp;
	
	private UIManager m_UIManager;
	
	public float m_FinalScale = 0.75f;
	/// <summary>
	/// Scale overshoots to rest*1.05 and then undershoots to rest/1.05 before settling: with 0.75
	/// that is 0.7875, then about 0.714, then 0.75.
	/// </summary>
	private float m_BounceScaleFactor = 1.05f;
	public float m_BounceThreshold = 0.01f;
	
	public AudioClip m_OpeningSound;
	public AudioClip m_ClosingSound;
	
	private UIPanel m_Panel;
	
	// Use this for initialization
	void Start () 
	{
		m_UIManager = UIManager.Instance;
		m_UIManager.AddMenu(this);
		m_InitialPosition.z = 0f;
		
		m_Panel = gameObject.GetComponent<UIPanel>();
		m_Panel.alpha = 0f;
		
		// Cached once, so colliders on children added later are not toggled by SetOpen.
		m_Colliders = gameObject.GetComponentsInChildren<Collider>();
		m_AudioSource = gameObject.GetComponent<CustomAudioSource>();
		
		m_FitToScreen = gameObject.GetComponent<FitToScreen> ();
		
		if (m_FitToScreen != null) 
		{
			m_FitToScreen.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdatePosition();
		UpdateScale();
		UpdateAlpha();
		
		// UpdateAlpha disables the panel at alpha 0; deactivating the object stops Update until
		// SetOpen(true) reactivates it.
		if (!m_Panel.enabled) 
		{
			gameObject.SetActive(false);
		}
	}
	
	void UpdatePosition()
	{
		Vector3 finalPosition = m_InitialPosition;
		
		if (m_Open)
		{
			finalPosition = m_FinalPosition;
		}
		
		// Each frame closes m_Speed*dt of the gap, about 0.24 at 60 fps; for frames longer than
		// 1/15 s, Lerp clamps t to 1 and snaps to the target.
		transform.localPosition = Vector3.Lerp (transform.localPosition, finalPosition, m_Speed*FrameTimeManager.FrameTimeIgnoreTimeScale);
	}
	
	void UpdateScale()
	{
		Vector3 finalScale = Vector3.zero;
		
		if (m_Open)
		{
			float fitMultiplier = 1f;
			
			if (m_FitToScreen != null) 
			{
				fitMultiplier = m_FitToScreen.FitToScreenMultiplier;
			}
			
			// Phase one aims at the overshoot, phase two at the undershoot, phase three at the
			// rest scale; the flags below advance the phases after the lerp.
			if (!m_HasScaledUp) 
			{
				finalScale = Vector3.one*m_FinalScale*m_BounceScaleFactor*fitMultiplier;
			}
			else if(!m_HasScaledDown)
			{
				finalScale = Vector3.one*m_FinalScale/m_BounceScaleFactor*fitMultiplier;
			}
			else
			{
				finalScale = Vector3.one*m_FinalScale*fitMultiplier;
			}
		}
		
		transform.localScale = Vector3.Lerp (transform.localScale, finalScale, m_Speed*FrameTimeManager.FrameTimeIgnoreTimeScale);
		
		if (m_Open)
		{
			if (!m_HasScaledUp)
			{
				// Overshoot counts as reached within the threshold below its target: for 0.7875
				// and 0.01, once above about 0.7796.
				if (transform.localScale.x > finalScale.x*(1f-m_BounceThreshold))
				{
					m_HasScaledUp = true;
				}
			}
			else if(m_HasScaledUp && !m_HasScaledDown)
			{
				// Undershoot counts as reached once below target*(1+threshold): about 0.714*1.01 ≈
				// 0.7214.
				if(transform.localScale.x < finalScale.x*(1f+m_BounceThreshold))
				{
					m_HasScaledDown = true;
				}
			}
		}
		
	}
	
	void UpdateAlpha()
	{
		if (!m_Open || !m_HasScaledUp) 
		{
			// Ratio of the x scale to m_FinalScale, leaving out the fit multiplier, so it reaches
			// about 1.05 near the overshoot and falls to 0 as a closing popup shrinks.
			m_Panel.alpha = transform.localScale.x/m_FinalScale;
		}
		else
		{
			m_Panel.alpha = 1f;
		}

		// Only an alpha of exactly 0 disables the panel.
		m_Panel.enabled = m_Panel.alpha != 0f;
	}
	
	void SetStartPosition()
	{
		NGUIPosition.RepositionNGUIWidgetOverGameObject(gameObject, m_ObjectWherePopsUp);
		// The spot over the target is both the opening start point and the point that closing
		// returns to.
		m_InitialPosition = transform.localPosition;
	}
	
	void SetStartScale()
	{
		transform.localScale = Vector3.zero;
	}
	
	void SetStartAlpha()
	{
		m_Panel.alpha = 0f;
	}
	
	private CustomAudioSource m_AudioSource;
	private FitToScreen m_FitToScreen;
	
	public void SetOpen(bool open)
	{
		m_Open = open;
		// Clearing the bounce flags restarts the overshoot sequence on every open and cancels it
		// on close.
		m_HasScaledUp = false;
		m_HasScaledDown = false;
		
		if (open)
		{
			SetStartPosition();
			SetStartScale();
			SetStartAlpha();
			
			if (m_AudioSource != null)
			{
				m_AudioSource.PlayOneShot(m_OpeningSound);
			}
			
			// Reactivates the object that Update deactivated after a close; the scale and alpha
			// are already reset, so it reappears from zero.
			gameObject.SetActive(true);
		}
		else
		{
			if (m_AudioSource != null)
			{
				m_AudioSource.PlayOneShot(m_ClosingSound);
			}
		}
		
		// Colliders follow the open flag at once, so a closing popup's colliders are off while it
		// still animates out.
		foreach(Collider col in m_Colliders)
		{
			col.enabled = open;
		}
	}
	
	public bool IsOpen()
	{
		return m_Open;
	}
	
	private Collider [] m_Colliders;
}
