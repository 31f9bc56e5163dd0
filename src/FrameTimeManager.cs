using UnityEngine;

/// <summary>
/// The game's frame delta, capped like RaycastCharacterController.FrameTime so a long frame does
/// not make things jump.
/// </summary>
public static class FrameTimeManager
{
    public static float m_MaxFrameTime = 0.033f;

    /// <summary>
    /// Follows the time scale, so it is 0 while the game is paused.
    /// </summary>
    public static float FrameTime
    {
        get { return Mathf.Min(Time.deltaTime, m_MaxFrameTime); }
    }

    /// <summary>
    /// Unscaled, for menus that animate while the game is paused.
    /// </summary>
    public static float FrameTimeIgnoreTimeScale
    {
        get { return Mathf.Min(Time.unscaledDeltaTime, m_MaxFrameTime); }
    }
}
