// Stand-in for the Unity engine: the legacy Animation component. It keeps a state per clip and
// advances the playing ones each frame (wrap modes, cross-fades, queued clips); it moves no bones.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Animation also has Stop, Rewind, Sample, Blend, CrossFadeQueued and RemoveClip, and
    /// foreach can walk its states; this stub has none of these.
    /// </summary>
    public sealed class Animation : Behaviour
    {
        AnimationClip m_Clip;
        /// <summary>
        /// Unity exposes this as the settable playAutomatically property. Here nothing sets it, so
        /// on the first enabled update a default clip starts unless something already plays.
        /// </summary>
        bool m_PlayAutomatically = true;
        WrapMode m_WrapMode = WrapMode.Default;
        List<AnimationState> m_States = new List<AnimationState>();
        bool m_AutoPlayDone;

        // The default clip; setting one the component lacks adds it under the clip's name.
        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                if (value != null && Find(value.name) == null) AddClip(value, value.name);
            }
        }
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set
            {
                m_WrapMode = value;
                foreach (AnimationState s in m_States) s.m_WrapMode = value;
            }
        }
        public bool isPlaying { get { return m_States.Any(s => s.IsPlaying); } }

        public AnimationState this[string name] { get { return Find(name); } }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return m_Clip != null && Play(m_Clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = Find(animation);
            if (state == null) { Missing(animation); return false; }
            StopOthers(state, mode, 0f);
            state.m_Enabled = true;
            state.m_Weight = 1f;
            state.m_Fading = false;
            return true;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState state = Find(animation);
            if (state == null) { Missing(animation); return; }
            FadeIn(state, fadeLength, mode);
        }

        /// <summary>
        /// Unity's PlayQueued also takes a QueueMode and a PlayMode; this stub fixes them at
        /// CompleteOthers and StopSameLayer.
        /// </summary>
        public AnimationState PlayQueued(string animation) { return Queue(animation, 0f, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }

        public bool IsPlaying(string name) { return m_States.Any(s => s.IsPlaying && s.Answers(name)); }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("AddClip: the clip is null"); return; }
            AnimationState existing = Find(newName);
            if (existing != null) { existing.m_Clip = clip; return; }
            m_States.Add(new AnimationState(this, clip, newName));
        }
        public AnimationClip GetClip(string name) { AnimationState s = Find(name); return s != null ? s.m_Clip : null; }

        AnimationState Find(string name) { return m_States.FirstOrDefault(s => s.m_Name == name); }

        static void Missing(string name)
        {
            Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\n"
                + "Please attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
        }

        // Stops (or, with a fade, fades out) the other playing states of the layer, or all of them.
        void StopOthers(AnimationState state, PlayMode mode, float fadeLength)
        {
            foreach (AnimationState s in m_States)
            {
                if (s == state || s.m_QueuePending || !s.m_Enabled) continue;
                if (mode != PlayMode.StopAll && s.m_Layer != state.m_Layer) continue;
                if (fadeLength > 0f) s.FadeTo(0f, fadeLength, true);
                else s.Stop();
            }
        }

        void FadeIn(AnimationState state, float fadeLength, PlayMode mode)
        {
            StopOthers(state, mode, fadeLength);
            if (!state.m_Enabled) { state.m_Enabled = true; state.m_Weight = 0f; }
            state.FadeTo(1f, fadeLength, false);
        }

        AnimationState Queue(string animation, float fadeLength, QueueMode queue, PlayMode mode)
        {
            AnimationState source = Find(animation);
            if (source == null) { Missing(animation); return null; }
            var clone = new AnimationState(this, source.m_Clip, animation + " - Queued Clone")
            {
                m_QueuedFrom = animation, m_Layer = source.m_Layer, m_WrapMode = source.m_WrapMode, m_Speed = source.m_Speed,
                m_BlendMode = source.m_BlendMode, m_QueuePending = true, m_QueuePlayMode = mode, m_QueueFade = fadeLength
            };
            m_States.Add(clone);
            if (queue == QueueMode.PlayNow) StartQueued(clone);
            else StartDueQueued();
            return clone;
        }

        void StartQueued(AnimationState clone)
        {
            clone.m_QueuePending = false;
            clone.m_Time = 0f;
            if (clone.m_QueueFade > 0f) FadeIn(clone, clone.m_QueueFade, clone.m_QueuePlayMode);
            else
            {
                StopOthers(clone, clone.m_QueuePlayMode, 0f);
                clone.m_Enabled = true;
                clone.m_Weight = 1f;
            }
        }

        // A clone queued to complete the others starts once nothing else plays.
        void StartDueQueued()
        {
            AnimationState next = m_States.FirstOrDefault(s => s.m_QueuePending);
            if (next != null && !isPlaying) StartQueued(next);
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!enabled) return;
            if (!m_AutoPlayDone)
            {
                m_AutoPlayDone = true;
                if (m_PlayAutomatically && m_Clip != null && !isPlaying) Play();
            }
            foreach (AnimationState s in m_States.ToArray()) if (!s.m_QueuePending) s.Advance(deltaTime);
            m_States.RemoveAll(s => s.m_QueuedFrom != null && !s.m_QueuePending && !s.m_Enabled);
            StartDueQueued();
        }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
}
