/*
 * Swaps the sizes of two eye transforms. Start records each eye's starting scale, and SwitchScales
 * gives the normal eye its own starting scale when isNormal is true and the hurt eye's scale
 * otherwise.
 */
using UnityEngine;

public class EyeSwitch : MonoBehaviour 
{
	public Transform m_EyeNormal;
	public Transform m_EyeHurt;
	
	private Vector3 m_SmallScale;
	private Vector3 m_BigScale;
	
	private bool m_Normal;
	
	// Use this for initialization
	void Start () 
	{
		m_BigScale = m_EyeNormal.localScale;
		m_SmallScale = m_EyeHurt.localScale;
	}
	
	public void SwitchScales(bool isNormal)
	{
		m_Normal = isNormal;
		
		m_EyeHurt.localScale = m_Normal ? m_SmallScale : m_BigScale;
		m_EyeNormal.localScale = m_Normal ? m_BigScale : m_SmallScale;
	}
}
