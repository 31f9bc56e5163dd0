/*
 * Schedules its own GameObject to be shown, hidden or destroyed after set delays, with each step
 * queued once from Start.
 */
using UnityEngine;
using System;

public class UISwitcher : MonoBehaviour
{
	public float activationTime;
	public float deactivationTime;
	public float deletionTime;

    private void Start()
    {
		// A delay of zero or less skips that step; the steps have separate timers, so their order
		// follows their delays.
		if (this.activationTime > 0f)
		{
			base.Invoke("Activate", this.activationTime);
		}
		if (this.deactivationTime > 0f)
		{
			base.Invoke("Deactivate", this.deactivationTime);
		}
		if (this.deletionTime > 0f)
		{
			base.Invoke("Delete", this.deletionTime);
		}
	}

	private void Activate()
	{
		base.gameObject.SetActive(true);
	}

	private void Deactivate()
	{
		base.gameObject.SetActive(false);
	}

	private void Delete()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
