using UnityEngine;

public class AudioListenerCenteredOnPlayer : MonoBehaviour
{
    MonoBehaviour m_Player;
    void Start()
    {
        // Start runs before the first Update, so m_Player is set before Update reads it.
        m_Player = GetComponentInParent<CameraFollow4>().Player;
    }

    void Update()
    {
        Vector3 t_NewPosition = transform.position;
        // Only the player's z is copied; x and y keep this object's current world position.
        t_NewPosition.z = m_Player.transform.position.z;
        transform.position = t_NewPosition;
    }
}
