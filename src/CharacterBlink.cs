using UnityEngine;

/// <summary>
/// A component that makes the character blink so the player can tell he has taken damage.
/// </summary>
public class CharacterBlink : MonoBehaviour {

	/// <summary>
	/// How long will be each blink when using the default options.
	/// </summary>
	public float m_DefaultBlinkTime = 0.05f;
	
	/// <summary>
	/// The color value the character will use to blink when using the default options.
	/// </summary>
	public Color m_DefaultBlinkColor = Color.red;
	
	/// <summary>
	/// Time that the character will keep blinking.
	/// </summary>
	private float m_BlinkTime;
	
	/// <summary>
	/// Time to go before the next blink, triggering a color switch.
	/// </summary>
	private float m_BlinkTimer;
	
	/// <summary>
	/// The color value the character will use when on blinking mode.
	/// </summary>
	private Color m_BlinkColor;
	
	/// <summary>
	/// All the mesh renderers that affecting the character mesh color (GameObjects).
	/// </summary>
	private Renderer[] m_MeshRenderers;

	/// <summary>
	/// All the mesh renderers original color values.
	/// </summary>
	private Color[] m_NormalMeshColors;
	
	/// <summary>
	/// If the character's renderers are using the normal color or blink color.
	/// </summary>
	private bool m_UsingNormalColor;
	
	/// <summary>
	/// Reference to the character controller.
	/// </summary>
	private NewRaycastCharacterController m_Controller;

	/// <summary>
	/// The raycast character controller that handles collision detection.
	/// </summary>
	/// <value>The character controller.</value>
	public NewRaycastCharacterController Controller
	{
		get { return m_Controller; }
		set { m_Controller = value; }
	}

	/// <summary>
	/// Whether the charcter is currenty in blink mode.
	/// </summary>
	/// <value><c>true</c> if this instance is blinking; otherwise, <c>false</c>.</value>
	public bool IsBlinking
	{
		get { return m_BlinkTimer > 0; }
	}

	// Use this for initialization
	void Start () {
	
		//Get the renderers
		m_MeshRenderers = GetComponentsInChildren<Renderer>();
		// Entries stay parallel to m_MeshRenderers by index; a renderer whose material has no
		// _Color keeps a default (all-zero) entry that is never read.
		m_NormalMeshColors = new Color[m_MeshRenderers.Length];
		
		//Store the rederers original color
		int index = 0;
		foreach (Renderer ren in m_MeshRenderers)
		{
			// Renderer.material returns a per-renderer material instance, so recolouring here does
			// not touch the shared asset.
			if(ren.material.HasProperty("_Color"))
			{
				m_NormalMeshColors[index] = ren.material.color;
			}
			index ++;
		}
		
		//Get the character controller
		m_Controller = GetComponent<NewRaycastCharacterController>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Check if we are blinking
		if(m_BlinkTimer > 0)
		{
			//Use the KGF frametime if possible
			if(m_Controller != null)
			{
				// Prefers the controller's frame time so blinking follows the same time scale as
				// the character's movement.
				m_BlinkTimer -= m_Controller.RealFrameTime;
			}
			else
			{
				m_BlinkTimer -= FrameTimeManager.FrameTime;
			}

			//Check if it is time to do a color switch
			if(m_BlinkTimer <= 0)
			{
				// Each expiry flips the colour once, so a full blink cycle takes twice
				// m_BlinkTime; with the default 0.05 that is one red/normal pair every 0.1 s.
				m_BlinkTimer = m_BlinkTime; //Resets the timer
				SwitchColor();
			}
		}
	}
	
	/// <summary>
	/// Switchs between blink and normal color.
	/// </summary>
	private void SwitchColor()
	{
		//Switch via the flag the player now uses
		m_UsingNormalColor = !m_UsingNormalColor;

		//Check if the renderers are set
		if(m_MeshRenderers != null)
		{
			//Switch the value to all renderers
			for (int i = 0; i < m_MeshRenderers.Length; i++) 
			{
				if(m_MeshRenderers[i].material.HasProperty("_Color"))
				{
					// The first switch after StartBlink shows the blink colour, because
					// m_UsingNormalColor starts false and is toggled before use.
					m_MeshRenderers[i].material.color = m_UsingNormalColor ? m_NormalMeshColors[i] : m_BlinkColor;
				}
			}
		}
	}
	
	/// <summary>
	/// Triggers the blink with the default values.
	/// </summary>
	public void StartBlink()
	{
		StartBlink(m_DefaultBlinkTime, m_DefaultBlinkColor);
	}
	
	/// <summary>
	/// Triggers the blink using the properties provided by the parameters.
	/// </summary>
	/// <param name='blinkTime'> How long each blink will be </param>
	/// <param name='blinkColor'> The color value to use when in blinking mode </param>
	public void StartBlink(float blinkTime, Color blinkColor)
	{
		//Set the properties
		m_BlinkTime = blinkTime;
		// Blinking only runs while the timer is positive, so a blinkTime of zero or less never
		// starts it.
		m_BlinkTimer = m_BlinkTime;
		m_BlinkColor = blinkColor;
	}
	
	/// <summary>
	/// Stop any blinking effect currently running. 
	/// </summary>
	public void StopBlink()
	{
		//Stops the blink process
		m_BlinkTime = 0;
		// Clearing the timer stops Update from switching colour, so StopBlink has to restore the
		// normal colour itself.
		m_BlinkTimer = 0;
		
		//Switch back to normal color
		if(!m_UsingNormalColor)
		{
			// Only one switch is needed, since a stopped blink can only be left showing the blink
			// colour.
			SwitchColor();
		}
	}
}
