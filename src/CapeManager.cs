using UnityEngine;

/// <summary>
/// This is the class that manages how the cape of a character is handled.
/// </summary>

public class CapeManager : MonoBehaviour {
    
    private InteractiveCloth m_Cape; // the player's cape
    private ClothRenderer m_CapeRenderer;
    /// <summary>
    /// Taken from the mesh at start to restore the shape after wind disturbs it.
    /// </summary>
    private Vector3[] m_InitialCapeMeshVertices; // the cape's initial vertices, to restore appearance after wind has temporarily disturbed it
    private Vector3 m_InitialCapeLocalPosition; // position to restore cape to
    private Quaternion m_InitialCapeLocalRotation; // rotation of cape at initialization
    private Vector3 m_InitialCapeLocalScale; // initial scale of cape

    private Camera m_CapeCamera; // camera that renders the cape - as it is not a normal part of the scene

    /// <summary>
    /// initialize cape and cape camera
    /// </summary>
    void Start() {
        // get cape from player
        m_Cape = GetComponentInChildren<InteractiveCloth>();
        // The cape and its renderer are optional; both are null when no cloth child exists.
        m_CapeRenderer = m_Cape != null ? m_Cape.GetComponent<ClothRenderer>() : null;

        if (m_Cape != null) {
            // store initial state of cape
            m_InitialCapeMeshVertices = m_Cape.mesh.vertices;
            m_InitialCapeLocalPosition = m_Cape.transform.localPosition;
            m_InitialCapeLocalRotation = m_Cape.transform.localRotation;
            m_InitialCapeLocalScale = m_Cape.transform.localScale;
        }

        // retrieve cape camera
        GameObject _capeCameraObject = GameObject.Find("CapeCamera");
        if (_capeCameraObject != null) {
            m_CapeCamera = _capeCameraObject.GetComponent<Camera>();
        }

        // if cape camera not found - disable cape manager from rendering
        if (m_CapeCamera == null) {
            // Disabling stops Update, which would otherwise dereference a missing camera.
            enabled = false;
        }
    }

    /// <summary>
    /// Update the cape manager - if cape camera is enabled immediatedly disable it.
    /// </summary>
    void Update() {
        // disable cape camera
        if (m_CapeCamera.enabled == true) {
            // The camera is switched back off on every Update after SwitchCape turns it on, so it
            // stays enabled only until the next Update.
            m_CapeCamera.enabled = false;
        }
    }
    
    /// <summary>
    /// Turn the cape camera and cape on and off.
    /// </summary>
    /// <param name="isSwitchedOn">cape camera off or on</param>
    public void SwitchCape(bool isSwitchedOn) {
        // Each part is switched only if present, so a missing camera or cape is skipped.
        if (m_CapeCamera != null) {
            m_CapeCamera.enabled = isSwitchedOn;
        }
        
        if (m_Cape != null) {
            m_Cape.gameObject.SetActive(isSwitchedOn);
        }
    }
}
