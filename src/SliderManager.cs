/*
 * Drives one settings slider. The handle's local x, between m_MinX and m_MaxX, maps to a fraction
 * from 0 to 1. Music and SFX sliders move freely; resolution and quality sliders snap to evenly
 * spaced stops, one for each resolution or quality level. Dragging reports the fraction to the UI
 * manager and redraws the fill. UpdateSlider instead reads the pending value from GameSettings and
 * moves the handle and fill to match it.
 */
using UnityEngine;

//This component controls behaviour of sliders used in the NGUI.
public class SliderManager : MonoBehaviour 
{
	public enum SliderAction
	{
		e_Music,
		e_SFX,
		e_Resolution,
		e_Quality
	}
	
	private bool m_UseSteps;
	private float m_StepAmount;
	private int m_NumberOfSteps;
	
	public SliderAction m_SliderAction;

	public float m_MinX;
	public float m_MaxX;
	
	private bool m_IsDragging;
	
	private UIManager m_UIManager;
	
	public UISprite m_SliderForeground;
	public AudioClip m_DragSliderSound;
	
	void Start () 
	{
		m_UseSteps = m_SliderAction == SliderAction.e_Resolution || m_SliderAction == SliderAction.e_Quality;
		if(m_UseSteps)
		{
			m_NumberOfSteps = 0;
			switch(m_SliderAction)
			{
				case SliderAction.e_Resolution:
					// The step count is one less than the number of options, so n options give n -
					// 1 gaps between n stops.
					m_NumberOfSteps = Screen.resolutions.Length - 1;
					break;
				case SliderAction.e_Quality:
					m_NumberOfSteps = QualitySettings.names.Length - 1;
					break;
			}
			
			// For example, MinX 0, MaxX 100 and five quality levels give four steps of 25.
			m_StepAmount = ((m_MaxX - m_MinX) / m_NumberOfSteps);
		}
		
		m_UIManager = UIManager.Instance;
		m_UIManager.AddSlider(this);
		
		UpdateSlider();
	}
	
	void Update()
	{
		if(m_IsDragging)
		{
			// Each dragged frame moves the handle by the gap between the mouse x reading and the
			// handle's current x.
			float deltaX = NGUIPosition.GetMousePositionOnNGUIObject(gameObject).x - transform.localPosition.x;
			DragSlider(deltaX);
		}
	}
	
	private void UpdateSliderForeground()
	{
		m_SliderForeground.fillAmount = GetPercentage();
	}

	private void ResetPosition()
	{
		Vector3 temp = transform.localPosition;
		temp.x = m_MinX + (GetPercentage() * (m_MaxX - m_MinX));
		transform.localPosition = temp;
	}
	
	private float GetPercentage()
	{
		float percentage = 0.0f;
		switch(m_SliderAction)
		{
			case SliderAction.e_Music:
				percentage = GameSettings.Instance.TempMusicVolume;
				break;
			case SliderAction.e_SFX:
				percentage = GameSettings.Instance.TempSFXVolume;
				break;
			case SliderAction.e_Resolution:
				// The step index over the step count, so index 2 of 4 steps gives 0.5.
				percentage = (float)GameSettings.Instance.TempScreenResolution / (float)m_NumberOfSteps;
				break;
			case SliderAction.e_Quality:
				percentage = (float)GameSettings.Instance.TempQuality / (float)m_NumberOfSteps;
				break;
		}
		
		return percentage;
	}

	public bool UsesSteps
	{
		get
		{
			return m_UseSteps;
		}
	}
	
	public float StepAmount
	{
		get
		{
			return m_StepAmount;
		}
	}

	public void UpdateSlider()
	{
		UpdateSliderForeground();
		ResetPosition();
	}
	
	public void OnMouseDown()
	{
		m_IsDragging = true;
	}
	
	public void OnMouseUp()
	{
		m_IsDragging = false;
	}

	public void DragSlider(float deltaX)
	{
		Vector3 temp = transform.localPosition;
		temp.x += deltaX;
		temp.x = Mathf.Clamp(temp.x, m_MinX, m_MaxX);
		
		if(m_UseSteps)
		{
			float nearestStepX = m_MinX;
			
			float stepX = nearestStepX;
			float dist = float.PositiveInfinity;
			
			// Checks all m_NumberOfSteps + 1 stops from m_MinX upward and keeps the closest. For
			// example, x 60 with stops every 25 snaps to 50.
			for(int i = 0; i <= m_NumberOfSteps; ++i)
			{		
				if(Mathf.Abs(stepX - temp.x) < dist)
				{
					dist = Mathf.Abs(stepX - temp.x);
					nearestStepX = stepX;
				}
				
				stepX += m_StepAmount;	
			}
			
			temp.x = nearestStepX;
		}
		
		transform.localPosition = temp;
		
		// Reports the fraction of the clamped and snapped position, so x 50 on a 0 to 100 track
		// gives 0.5.
		m_UIManager.OnSliderChange(this, (temp.x - m_MinX) / (m_MaxX - m_MinX));	
		
		// The fill is read back from GameSettings rather than from the handle position.
		UpdateSliderForeground();
		
		// Plays only when both an AudioSource and a clip are present, at the pending SFX volume.
		// Update calls this every dragged frame, so the sound repeats each frame.
		if(GetComponent<AudioSource>() != null && m_DragSliderSound != null)
		{
			GetComponent<AudioSource>().PlayOneShot(m_DragSliderSound, GameSettings.Instance.TempSFXVolume);
		}
	}
}
