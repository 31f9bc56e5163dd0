/*
 * Each frame turns the attached FxPro effect on or off from game settings, and sets its quality
 * and blur size from the inverted, clamped quality level.
 */
using UnityEngine;
using FxProNS;

public class DepthOfFieldManager : MonoBehaviour {
	
	FxPro m_FxPro;	
	public float m_FastestDOFStrength = 1f;
	public float m_NormalDOFStrength = 1.75f;

	// Use this for initialization
	void Start () 
	{
		m_FxPro = gameObject.GetComponent<FxPro>();	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_FxPro != null) 
		{
			m_FxPro.enabled = GameSettings.Instance.TempBackgroundDepthOfField;

			// With six quality names, level 5 gives 0 and level 0 gives 5, which is clamped to 3
			// and so uses the fastest blur strength.
			int qualityLevel = QualitySettings.names.Length - 1 - QualitySettings.GetQualityLevel();
			qualityLevel = Mathf.Clamp (qualityLevel, 0, 3);

			m_FxPro.Quality = (EffectsQuality)(qualityLevel);

			if(qualityLevel == 3)
			{
				m_FxPro.DOFParams.DOFBlurSize = m_FastestDOFStrength;
			}
			else
			{
				m_FxPro.DOFParams.DOFBlurSize = m_NormalDOFStrength;
			}
		}
	}
}
