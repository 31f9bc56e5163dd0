/*
 * At start, sets global gravity and the time scale. It disables collisions between each listed
 * layer and five others, three of them read from the player controller, then resets the
 * resolution.
 */
using UnityEngine;

public class SetUpPhysics : MonoBehaviour {

    private NewRaycastCharacterController m_Player;

    public float gravity = -12.0f;
    public float timeScale = 1.2f;
    public int[] ignoreColliderLayers = { 2 };

	// Use this for initialization
	private void Start() 
    {
        // Needs an active object with this exact name; otherwise Find returns null and
        // GetComponent throws.
        m_Player = GameObject.Find("NewHeroCharacter").GetComponent<NewRaycastCharacterController>();
        // The two-argument constructor leaves z at 0.
        Physics.gravity = new Vector3(0, gravity);

        foreach (int l_MisfitLayer in ignoreColliderLayers)
        {
            Physics.IgnoreLayerCollision(0, l_MisfitLayer);
            Physics.IgnoreLayerCollision(2, l_MisfitLayer);
            Physics.IgnoreLayerCollision(m_Player.m_BackgroundLayer, l_MisfitLayer);
            Physics.IgnoreLayerCollision(m_Player.m_PassThroughLayer, l_MisfitLayer);
            Physics.IgnoreLayerCollision(m_Player.m_ClimableLayer, l_MisfitLayer);
        }

        Time.timeScale = timeScale;
        
        GameSettings.Instance.ResetResolution();
    }

}
