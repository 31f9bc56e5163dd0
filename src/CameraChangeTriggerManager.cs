using UnityEngine;

/// <summary>
/// The player is able to inherit multiple camera triggers at once. The camera change trigger manager is used
/// to prioritize what camera change trigger makes the most sense to be in when inheriting multiple state changes.
/// </summary>
/// <remarks>
///     <note>This has the wrong name, and in some ways makes the camera system overly complex.</note>
/// </remarks>

public class CameraChangeTriggerManager : MonoBehaviour {

    public bool ChangedCameraTrigger { // whether or not camera trigger was changed
        get;
        set;
    }
    public bool IsEnabled { // change to camera trigger manager enabled
        get;
        set;
    }
    public CameraChangeTrigger CameraTrigger { // current camera trigger
        get {
            return m_CameraTrigger;
        }
    }
    
    private CameraChangeTrigger m_PotentialCameraTrigger; // what to change trigger to if multiple reported in same frame
    private CameraChangeTrigger m_CameraTrigger; // the current camera trigger

    /// <summary>
    /// By default camera trigger change manager on.
    /// </summary>
	void Start() {
        IsEnabled = true;
    }

    /// <summary>
    /// Detect another camera trigger was entered while inside the current trigger.
    /// </summary>
    /// <param name="cameraTrigger">camera trigger potentially being changed</param>
    public void EnterPotentialCameraTrigger(CameraChangeTrigger cameraTrigger) {
        if (IsEnabled == true) {
            if (m_CameraTrigger == null) {
                // With no current trigger the first one entered becomes current at once.
                m_CameraTrigger = cameraTrigger;
                ChangedCameraTrigger = true;
            }
            else if (m_CameraTrigger != cameraTrigger) {
                // A second, different trigger is kept as the fallback for when the current one is
                // exited; a later entry replaces it.
                m_PotentialCameraTrigger = cameraTrigger;
            }
        }
    }

    /// <summary>
    /// Detects whent he player is exiting a camera trigger. If that camera triggered is the current target,
    /// the target is set to null.
    /// </summary>
    /// <param name="cameraTrigger">camera trigger potentially being exited</param>
    public void ExitPotentialCameraTrigger(CameraChangeTrigger cameraTrigger) {
        if (IsEnabled == true) {
            // if what we're exiting is the current trigger
            if (m_CameraTrigger == cameraTrigger) {
                // set current camera trigger
                m_CameraTrigger = m_PotentialCameraTrigger;
                // This flag is only ever set true here; the manager never clears it.
                ChangedCameraTrigger = true;
                m_PotentialCameraTrigger = null;
            }
            // otherwise if we're exiting a potential camera trigger - ie. exit out of something before detecting it in the same frame
            else if (m_PotentialCameraTrigger == cameraTrigger) {
                // remove 
                m_PotentialCameraTrigger = null;
            }
        }
    }

    /// <summary>
    /// Set the camera trigger to null. This is used when the player enters a different camera game object (layer -?).
    /// </summary>
    public void ExitCameraTrigger() {
        // Does not set ChangedCameraTrigger and ignores IsEnabled.
        m_CameraTrigger = null;
        m_PotentialCameraTrigger = null;
    }
}
