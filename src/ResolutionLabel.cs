/*
 * Shows the pending screen resolution as width x height and rewrites the label only when the
 * temporary resolution index changes.
 */
using UnityEngine;

public class ResolutionLabel : MonoBehaviour
{
	private int m_CurrentResolutionIndex;
	
	private UILabel m_Label;
	
	void Start () 
	{
		m_Label = GetComponent<UILabel>();
		
		m_CurrentResolutionIndex = GameSettings.Instance.TempScreenResolution;
		
		SetLabel();
	}
	
	void Update ()
	{
		if(m_CurrentResolutionIndex != GameSettings.Instance.TempScreenResolution)
		{
			m_CurrentResolutionIndex = GameSettings.Instance.TempScreenResolution;
			SetLabel();
		}
	}
	
	
	private void SetLabel()
	{
		// The text comes from TempResolution; the index is used only to decide when to refresh.
		m_Label.text = GameSettings.Instance.TempResolution.width + " x " + GameSettings.Instance.TempResolution.height;
	}
}
