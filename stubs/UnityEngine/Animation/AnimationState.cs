// Stand-in for the Unity engine: AnimationState, one clip's playback on an Animation component:
// its time, speed, weight and wrap mode, advanced by the Animation each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TrackedReference
    {
        protected TrackedReference() { }
    }

    public sealed class AnimationState : TrackedReference
    {
        internal AnimationClip m_Clip;
        internal string m_Name;
        internal bool m_Enabled;
        internal float m_Time;
        internal float m_Speed = 1f;
        internal float m_Weight;
        internal int m_Layer;
        internal WrapMode m_WrapMode;
        internal AnimationBlendMode m_BlendMode;
        // Weight fading, for CrossFade and Blend.
        internal bool m_Fading;
        internal float m_FadeTarget;
        internal float m_FadeSpeed;
        internal bool m_StopWhenFaded;
        // A clone made by PlayQueued waits until the others are done, then plays once and goes.
        internal string m_QueuedFrom;
        internal bool m_QueuePending;
        internal PlayMode m_QueuePlayMode;
        internal float m_QueueFade;

        AnimationState() { }

        internal AnimationState(Animation animation, AnimationClip clip, string name)
        {
            m_Clip = clip;
            m_Name = name;
            m_WrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : animation.wrapMode;
        }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public float weight { get { return m_Weight; } set { m_Weight = value; m_Fading = false; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float normalizedTime
        {
            get { return length > 0f ? m_Time / length : 0f; }
            set { m_Time = value * length; }
        }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
        public AnimationBlendMode blendMode { get { return m_BlendMode; } set { m_BlendMode = value; } }

        internal bool IsPlaying { get { return m_Enabled && !m_QueuePending; } }
        internal bool Answers(string name) { return m_Name == name || m_QueuedFrom == name; }

        internal void Stop()
        {
            m_Enabled = false;
            m_Time = 0f;
            m_Fading = false;
        }

        internal void FadeTo(float target, float fadeLength, bool stopWhenFaded)
        {
            if (fadeLength <= 0f)
            {
                m_Weight = target;
                m_Fading = false;
                if (stopWhenFaded && target <= 0f) Stop();
                return;
            }
            m_Fading = true;
            m_FadeTarget = target;
            m_FadeSpeed = 1f / fadeLength;
            m_StopWhenFaded = stopWhenFaded;
        }

        // Once/Default stop and rewind at the end, ClampForever holds the last frame and keeps
        // playing, Loop and PingPong run on (their time grows past the length, as Unity's does).
        internal void Advance(float deltaTime)
        {
            if (!m_Enabled) return;
            if (m_Fading)
            {
                m_Weight = Mathf.MoveTowards(m_Weight, m_FadeTarget, m_FadeSpeed * deltaTime);
                if (m_Weight == m_FadeTarget)
                {
                    m_Fading = false;
                    if (m_StopWhenFaded && m_FadeTarget <= 0f) { Stop(); return; }
                }
            }
            m_Time += deltaTime * m_Speed;
            float end = length;
            switch (m_WrapMode)
            {
                case WrapMode.Loop:
                case WrapMode.PingPong:
                    break;
                case WrapMode.ClampForever:
                    m_Time = Mathf.Clamp(m_Time, 0f, end);
                    break;
                default:
                    if ((m_Speed >= 0f && m_Time >= end) || (m_Speed < 0f && m_Time <= 0f)) Stop();
                    break;
            }
        }
    }
}
