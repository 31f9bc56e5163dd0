/*
 * Decides, when a player lands on this enemy from above, whether the player should bounce and with
 * what velocity. Start subscribes PlayerAboveCollision to the PlayerCollisionManager on the same
 * object, and each above-collision writes IsBouncing and PlayerBounceVelocity into the player's
 * ControllerStateManager.
 */
using UnityEngine;

public class BounceManager : MonoBehaviour {

    public float m_PlayerBounceVelocity = 20.0f;
    public float m_EnemyBelowCheckDistance = 3.0f;

	private void Start () {
        GetComponent<PlayerCollisionManager>().RegisterPlayerAboveCollisionListener(PlayerAboveCollision);
	}

    private void PlayerAboveCollision(HitBox playerHitBox)
    {
        NewRaycastCharacterController controller = playerHitBox.Hero as NewRaycastCharacterController;
        ControllerStateManager playerStateManager = controller.ComponentCache.RetrieveComponent<ControllerStateManager>();

        playerStateManager.IsBouncing = IsBouncing(playerStateManager);
        playerStateManager.PlayerBounceVelocity = m_PlayerBounceVelocity;
    }

    /// <summary>
    /// Bouncing is the default. It is denied when the player is sliding down a slope. It is also
    /// denied when the player is crouching in the air and a ray cast down from this collider's
    /// center finds another Enemy-tagged object, not this one, within m_EnemyBelowCheckDistance.
    /// </summary>
    private bool IsBouncing(ControllerStateManager playerStateManager)
    {
        bool isBouncing = true;

        if (playerStateManager.State == CharacterState.AIRBORNE_CROUCH)
        {
            RaycastHit hit;
            if (Physics.Raycast(collider.bounds.center, -transform.up, out hit, m_EnemyBelowCheckDistance))
            {
                if (hit.collider.CompareTag("Enemy") && hit.collider.gameObject != gameObject) 
                {
                    isBouncing = false;
                }
            }
        }
        else if (playerStateManager.State == CharacterState.SLOPE_SLIDING)
        {
            isBouncing = false;
        }

        return isBouncing;
    }
}
