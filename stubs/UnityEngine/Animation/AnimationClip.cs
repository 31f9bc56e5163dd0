// Stand-in for the Unity engine: AnimationClip, the art of an animation, of which only the length
// and wrap mode are kept. Clips made in code or by Resources.Load last one second;
// length can be set so scenes built in code can give a clip the length the art had.
namespace UnityEngine
{
    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
        float m_Length = 1f;
        WrapMode m_WrapMode = WrapMode.Default;

        public float length { get { return m_Length; } set { m_Length = Mathf.Max(0f, value); } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
