// Stand-in for the Unity engine: textures, which keep their size and settings and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        protected Texture() { }

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        /// <summary>
        /// Format, mipmap and linear are ignored; the texture keeps only its size.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            m_Width = width;
            m_Height = height;
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture s_Active;
        RenderTextureFormat m_Format = RenderTextureFormat.Default;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        /// <summary>
        /// Depth and readWrite are ignored; only size and format are kept.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
            m_Format = format;
        }

        public static RenderTexture active { get { return s_Active; } set { s_Active = value; } }
        public RenderTextureFormat format { get { return m_Format; } set { m_Format = value; } }

        /// <summary>
        /// Frees nothing here, unlike Unity, where Release frees the texture's hardware resources.
        /// </summary>
        public void Release() { }

        internal static void ResetActive() { s_Active = null; }
    }

    // Plays by the real clock: isPlaying turns false once duration has passed.
    public sealed class MovieTexture : Texture
    {
        float m_Duration = 1f;
        bool m_Playing;
        float m_ResumedAt;

        MovieTexture() { }

        public bool isPlaying { get { return m_Playing && Played() < m_Duration; } }

        float Played() { return m_Playing ? Time.realtimeSinceStartup - m_ResumedAt : 0f; }

        // After the end, starts over.
        public void Play()
        {
            if (isPlaying) return;
            m_Playing = true;
            m_ResumedAt = Time.realtimeSinceStartup;
        }
    }

    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13,
        BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36
    }
    public enum RenderTextureFormat
    {
        ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7,
        DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19
    }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
}
