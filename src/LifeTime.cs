/*
 * Counts down m_LifeTime from each enable. When it runs out, it calls the registered death
 * listeners or, if none are registered, deactivates the object itself. Listeners are then left to
 * end the object, for example through Kill.
 */
using UnityEngine;

public class LifeTime : MonoBehaviour
{
    public delegate void DeathEventDelegate();

    public float m_LifeTime;

    private float m_Timer;
    private DeathEventDelegate m_DeathListeners;

    public void RegisterDeathEventListener(DeathEventDelegate listener)
    {
        m_DeathListeners += listener;
    }

    public bool Dying
    {
        get { return m_Timer > 0; }
    }

    private void OnEnable()
    {
        StartTimer();
    }

    private void OnDisable()
    {
        m_Timer = 0;
    }

    private void StartTimer()
    {
        // Disabling zeroes the timer, so each enable restarts the full lifetime.
        m_Timer = m_LifeTime;

        // if 0 lifetime, then die straight away.
        if (m_Timer == 0)
        {
            Die();
        }
    }

    private void Update()
    {
        if (m_Timer > 0)
        {
            m_Timer -= FrameTimeManager.FrameTime;

            // After Die the timer is zero or below, so the guard above stops further ticks and Die
            // runs once per countdown.
            if (m_Timer <= 0)
            {
                Die();
            }
        }
    }

    private void Die()
    {
        // Alert gameobjects that have life times
        if (m_DeathListeners != null)
        {
            m_DeathListeners();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void Kill()
    {
        gameObject.SetActive(false);
    }
}
