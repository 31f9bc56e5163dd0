/*
 * Cycles activation through this object's children. At start only the first child is active, and
 * every m_TimeActive seconds each active child passes activation to the next one. Start caches the
 * children and picks the index whose activation also restarts the first child, so several waves
 * can run at once. OnEnable restarts the cycle once that cache exists.
 */
using UnityEngine;


public class ObjectActivationOnTime : MonoBehaviour
{
	public float m_TimeActive;
	public int m_NumberOfObjectsOnAtOnce = 1;


	private GameObject[] m_ManagedGameObjects;
	private int m_IndexThatEnablesFirstAgain;
	

	private float m_Timer;


	void OnEnable()
	{
		if(m_ManagedGameObjects != null)
		{
			Init();
		}
	}
	
	void Start()
	{
		m_ManagedGameObjects = new GameObject[transform.childCount];
		
		for(int i = 0; i < transform.childCount; ++i)
		{
			m_ManagedGameObjects[i] = transform.GetChild(i).gameObject;
		}
		
		if(m_NumberOfObjectsOnAtOnce > 1)
		{
			if(m_NumberOfObjectsOnAtOnce % 2 == 1)
			{
				// With 9 children and 3 at once this gives 9 / 2 = 4, so activating child 4 also
				// restarts child 0. With 8 children and 2 at once, 8 / 2 also gives 4.
				m_IndexThatEnablesFirstAgain = m_ManagedGameObjects.Length / (m_NumberOfObjectsOnAtOnce - 1);
			}
			else
			{
				m_IndexThatEnablesFirstAgain = m_ManagedGameObjects.Length / m_NumberOfObjectsOnAtOnce;
			}
		}
		else
		{
			// -1 means the first child restarts only when the last child switches off.
			m_IndexThatEnablesFirstAgain = -1;
		}
		
		Init();
	}
	
	void Init()
	{
		for(int i = 0; i < transform.childCount; ++i)
		{
			if(i == 0)
			{
				m_ManagedGameObjects[i].SetActive(true);
			}
			else
			{
				m_ManagedGameObjects[i].SetActive(false);
			}
		}
		
		m_Timer = m_TimeActive;
	}
	
	void Update()
	{
		// If m_TimeActive is zero or less, the timer never starts and the cycle never advances.
		if(m_Timer > 0.0f)
		{
			m_Timer -= FrameTimeManager.FrameTime;
			
			if(m_Timer <= 0.0f)
			{
				SwitchActiveObjects();
				m_Timer = m_TimeActive;
			}
		}
	}
	
	void SwitchActiveObjects()
	{
		for(int i = 0; i < transform.childCount; ++i)
		{
			if(m_ManagedGameObjects[i].activeSelf)
			{
				m_ManagedGameObjects[i].SetActive(false);
				
				if(i + 1 < m_ManagedGameObjects.Length)
				{
					m_ManagedGameObjects[i + 1].SetActive(true);
					
					if(i + 1 == m_IndexThatEnablesFirstAgain)
					{
						m_ManagedGameObjects[0].SetActive(true);
					}
					
					// Skips the child just activated so this pass does not switch it off again.
					i++;
				}
				else if(m_IndexThatEnablesFirstAgain == -1)
				{
					m_ManagedGameObjects[0].SetActive(true);
				}
			}
		}
	}
}
