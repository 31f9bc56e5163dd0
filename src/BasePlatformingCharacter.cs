/*
 * Groups a character's tuning values into serializable settings classes for movement, slopes,
 * jumps, walls, climbing, ledges and crouching, so a Unity component holding them can show and
 * save each group in the Inspector. The classes hold only fields with defaults and no behaviour,
 * and the last class declares no members.
 */
using UnityEngine;

[System.Serializable]
public class MovementDetails
{
    /// <summary>
    /// Field initializers are only defaults for new instances; values saved in a scene or prefab
    /// replace them when Unity deserializes the object.
    /// </summary>
    public float walkSpeed = 3.0f;
    public float runSpeed = 5.0f;

    public float m_FlyingSpeed = 5.0f;
    public float m_GlidingSpeed = 2.0f;

    public float m_BalloonBounceSpeed = 1.0f;


    public float m_FlyingGravityModifier = 0.5f;
    public float m_FlyingGravityInputModifier = 0.25f;
    public float m_FlyingSpeedInputAcceleration = 1.0f;

    public float m_BalloonBounceAcceleration = 5.0f;

    public float acceleration = 75.0f;
    public float m_RotationSpeedToRetrieveAxis = 10.0f;

    public float drag = 1.15f;

    /// <summary>
    /// Unlike the speed fields above, this default is negative (-12).
    /// </summary>
    public float terminalVelocity = -12.0f;
    public float m_AirbourneCrouchTerminalVelocityModifier = 2.0f;

    public float skinSize = 0.001f;

    public bool m_RunEnabled = true;
}


[System.Serializable]
public class SlopeDetails
{
    public bool allowSlopes = false;

    public float slopeLookAhead = 0.5f;
    public float rotationSpeed = 0.25f;
    public float m_ReturnToNormalModifier = 5.0f;
    public float m_UpsideDownRotationModifier = 500.0f;
    public float m_AlteredGravityRotationSpeed = 5.0f;
    public float maxRotation = 45.0f;
    public float m_MaxSlopeReachedBackSpeed = 5.0f;
    public float m_LedgeDistance = 1.0f;
    public float m_LedgeHeight = 1.0f;
}

[System.Serializable]
public class JumpDetails
{
    /// <summary>
    /// canDoubleJump defaults to false, while both enabled flags below default to true.
    /// </summary>
    public bool canDoubleJump = false;

    public float jumpVelocity = 10.0f;
    public float doubleJumpVelocity = 8.0f;
    public float m_JumpOffEnemyVelocity = 12.0f;


    public float jumpTimer = 0.2f;
    public float jumpHeldTime = 0.25f;
    public float jumpFrameVelocity = 25.0f;

    public float drag = 1.005f;
    public float fallVelocity = -1.0f;

    public bool m_JumpEnabled = true;
    public bool m_JumpOffEnemyEnabled = true;


    public float m_SlopeMomentumRatioInX = 0.5f;
}

[System.Serializable]
public class WallDetails
{
    /// <summary>
    /// canWallJump and canWallSlide have no initializer, so they start as false.
    /// </summary>
    public bool canWallJump;
    public bool canWallSlide;

    public bool easyWallJump = true;
    public bool wallJumpOnlyInOppositeDirection = true;
    public float wallSlideGravityFactor = 0.33f;

    public float oppositeDirectionTime = 0.5f;
    public float wallSlideAdditionalDistance = 0.05f;

    public float wallJumpTime = 0.33f;

    /// <summary>
    /// With no initializer this starts at Vector2.zero.
    /// </summary>
    public Vector2 edgeDetectionOffset;
}

[System.Serializable]
public class ClimbDetails
{
    public bool allowClimbing = true;

    public bool autoStickLadder = false;
    public bool autoStickRope = false;

    public Vector3 climbOffset = Vector3.zero;

    public float speed = 2.5f;
    public float horizontalSpeed = 1.5f;

    /// <summary>
    /// Stored as a whole-number count with a default of 3, unlike the float settings around it.
    /// </summary>
    public int collidersRequired = 3;

    public float ropeVelocityFactor = 1.33f;
    public float ropeSwingForce = 1.5f;

    public float climbTopAnimationTime = 1.5f;
    public float climbTopDownAnimationTime = 1.5f;
}

[System.Serializable]
public class LedgeDetails
{
    public bool canLedgeHang = true;

    /// <summary>
    /// autoGrab and edgeDetectionOffset have no initializer, so they start as false and
    /// Vector2.zero; climbOffset below also starts at zero.
    /// </summary>
    public bool autoGrab;
    public Vector2 edgeDetectionOffset;
    public Vector3 hangOffset = Vector3.zero;

    /// <summary>
    /// transitionTime, climbTime and m_ClimbTestTime all default to 0.0.
    /// </summary>
    public float transitionTime = 0.0f;

    public float autoGrabDistance = 0.1f;

    public bool jumpOnlyInOppositeDirection = true;
    public float oppositeDirectionTime = 0.5f;
    public float jumpVelocity = 7.0f;

    public float graspPoint = 0.4f;
    public float graspLeeway = 0.1f;
    public float ledgeDropTime = 0.15f;

    public float climbTime = 0.0f;
    public Vector3 climbOffset;

    public float m_ClimbTestTime = 0.0f;

    public float m_LedgeHangColliderOffsetY = 0.2f;
    public float m_LedgeHangColliderOffsetZ = 0.4f;
    public float m_LedgeHangColliderScaleY = 0.8f;
}



[System.Serializable]
public class CrouchDetails
{
    public bool canCrouch = true;

    public bool canCrouchJump = false;
    public bool m_CanSlopeSlide = false;

    public bool canCrouchSlide = true;
    /// <summary>
    /// The defaults keep the start threshold (3.0) above the stop threshold (1.75), leaving a gap
    /// of 1.25 between them.
    /// </summary>
    public float minVelocityForSlide = 3.0f;
    public float minVelocityForStopSlide = 1.75f;

    public float m_SlopeSlideAcceleration = 6.0f;
    public float m_SlopeJumpingDrag = 5.0f;
    public float m_SlopeSlideHorizontalDrag = 7.0f;
    public float m_SlopeSlideMaxSpeed = 15.0f;
    public float m_SlopeSlideMinSlope = 15.0f;
    public float slideDrag = 0.6f;

    public bool useHeightReduction = false;
    public float heightReductionFactor = 2.0f;

    /// <summary>
    /// Both distance settings here default to zero.
    /// </summary>
    public float ignoredSideCollidersHigherThan = 0.0f;

    public float headDetectionDistance = 0.0f;
}

/// <summary>
/// Declares no fields or methods.
/// </summary>
public class CharacterControllerEventDelegate
{
}
