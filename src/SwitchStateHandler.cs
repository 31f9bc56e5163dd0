/*
 * Per-frame hooks Switch calls on each handler, choosing the one that matches its state; both are
 * empty by default.
 */
using UnityEngine;

public class SwitchStateHandler : MonoBehaviour 
{
	public virtual void UpdateSwitchedOn()
	{}

	public virtual void UpdateSwitchedOff()
	{}
}
