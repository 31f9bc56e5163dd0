/*
 * Rewinds child legacy emitters each time the object is enabled. Update sums the time spent
 * active, and OnEnable activates each emitter, passes the negated total to Simulate, clears its
 * particles and turns emission back on.
 */
using UnityEngine;

public class ResetParticles : MonoBehaviour
{
    private ParticleEmitter[] m_Particles;
    private float m_Time;
	
	private void Awake()
	{
		m_Particles = GetComponentsInChildren<ParticleEmitter>();
	}
	
	private void Update()
	{
		m_Time += Time.deltaTime;
	}
	
	private void OnEnable()
	{
		if (m_Particles != null && m_Particles.Length > 0)
		{
			foreach(ParticleEmitter p in m_Particles)
			{
				p.gameObject.SetActive(true);
				p.emit = false;
				p.Simulate(-m_Time + 0.0001f);
				p.ClearParticles();
    			p.emit = true;
			}
		}
	}
}
