/*
 * Shows the name of the pending quality level every frame by indexing Unity's quality names with
 * the temporary setting.
 */
using UnityEngine;

public class QualityLabel : MonoBehaviour
{
	private UILabel m_Label;
	
	private string[] m_QualityNames;
	
	void Start () 
	{
		m_Label = GetComponent<UILabel>();
		m_QualityNames = QualitySettings.names;
	}
	
	void Update ()
	{
		m_Label.text = m_QualityNames[GameSettings.Instance.TempQuality];
	}
}
