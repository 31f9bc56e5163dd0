// Stand-in for the Unity engine: textures. A Texture2D keeps real pixels; render textures and
// movies keep their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        FilterMode m_FilterMode = FilterMode.Bilinear;
        TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
        int m_AnisoLevel = 1;
        float m_MipMapBias;

        protected Texture() { }

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
        public TextureWrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public int anisoLevel { get { return m_AnisoLevel; } set { m_AnisoLevel = value; } }
        public float mipMapBias { get { return m_MipMapBias; } set { m_MipMapBias = value; } }
        public Vector2 texelSize { get { return new Vector2(m_Width > 0 ? 1f / m_Width : 0f, m_Height > 0 ? 1f / m_Height : 0f); } }
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;

        public int GetNativeTextureID() { return GetInstanceID(); }
        public IntPtr GetNativeTexturePtr() { return new IntPtr(GetInstanceID()); }
    }

    public sealed class Texture2D : Texture
    {
        static Texture2D s_White, s_Black;
        TextureFormat m_Format = TextureFormat.ARGB32;
        bool m_MipMap = true;
        Color[] m_Pixels;

        Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            m_Width = width;
            m_Height = height;
            m_Format = format;
            m_MipMap = mipmap;
        }

        public TextureFormat format { get { return m_Format; } }
        public int mipmapCount { get { return m_MipMap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1; } }
        public static Texture2D whiteTexture { get { return s_White ?? (s_White = Filled("UnityWhite", Color.white)); } }
        public static Texture2D blackTexture { get { return s_Black ?? (s_Black = Filled("UnityBlack", new Color(0f, 0f, 0f, 0f))); } }

        static Texture2D Filled(string name, Color color)
        {
            var t = new Texture2D(4, 4) { name = name };
            for (int i = 0; i < 16; i++) t.Pixels[i] = color;
            return t;
        }

        // A new texture reads as opaque white until its pixels are set.
        Color[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
                {
                    m_Pixels = new Color[m_Width * m_Height];
                    for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white;
                }
                return m_Pixels;
            }
        }

        int Wrap(int v, int size)
        {
            if (size <= 0) return 0;
            if (wrapMode == TextureWrapMode.Clamp) return Mathf.Clamp(v, 0, size - 1);
            return ((v % size) + size) % size;
        }

        public Color GetPixel(int x, int y) { return m_Width == 0 || m_Height == 0 ? Color.white : Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)]; }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[y * m_Width + x] = color;
        }
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }
        public Color[] GetPixels() { return GetPixels(0); }
        public Color[] GetPixels(int miplevel) { return (Color[])Pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return GetPixels(x, y, blockWidth, blockHeight, 0); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors) { SetPixels(colors, 0); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(0, 0, m_Width, m_Height, colors, miplevel); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { SetPixels(x, y, blockWidth, blockHeight, colors, 0); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public void Compress(bool highQuality) { }

        public bool Resize(int width, int height) { return Resize(width, height, m_Format, m_MipMap); }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_Width = width; m_Height = height; m_Format = format; m_MipMap = hasMipMap;
            m_Pixels = null;
            return true;
        }

        // Nothing is ever rendered, so what is read is the camera's clear: opaque black.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
        }

        // Packs the textures side by side in shelves, sizing this one to hold them, and gives each
        // texture's rectangle in UV space.
        public Rect[] PackTextures(Texture2D[] textures, int padding) { return PackTextures(textures, padding, 2048, false); }
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize) { return PackTextures(textures, padding, maximumAtlasSize, false); }
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            var places = new List<(int x, int y)>();
            int x = 0, y = 0, shelf = 0, width = 0;
            foreach (Texture2D t in textures)
            {
                if (x > 0 && x + t.width > maximumAtlasSize) { x = 0; y += shelf + padding; shelf = 0; }
                places.Add((x, y));
                x += t.width + padding;
                width = Math.Max(width, x - padding);
                shelf = Math.Max(shelf, t.height);
            }
            int height = y + shelf;
            Resize(Math.Max(1, Mathf.NextPowerOfTwo(width)), Math.Max(1, Mathf.NextPowerOfTwo(height)));
            var rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D t = textures[i];
                SetPixels(places[i].x, places[i].y, t.width, t.height, t.GetPixels());
                rects[i] = new Rect((float)places[i].x / m_Width, (float)places[i].y / m_Height, (float)t.width / m_Width, (float)t.height / m_Height);
            }
            return rects;
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture s_Active;
        int m_Depth;
        RenderTextureFormat m_Format = RenderTextureFormat.Default;
        RenderTextureReadWrite m_ReadWrite;
        bool m_Created;
        bool m_UseMipMap;
        bool m_IsCubemap;
        bool m_IsPowerOfTwo;
        int m_AntiAliasing = 1;

        RenderTexture() : this(256, 256, 0) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
            m_Depth = depth;
            m_Format = format;
            m_ReadWrite = readWrite;
        }

        public static RenderTexture active { get { return s_Active; } set { s_Active = value; } }
        public int depth { get { return m_Depth; } set { m_Depth = value; } }
        public RenderTextureFormat format { get { return m_Format; } set { m_Format = value; } }
        public bool sRGB { get { return m_ReadWrite != RenderTextureReadWrite.Linear; } }
        public bool useMipMap { get { return m_UseMipMap; } set { m_UseMipMap = value; } }
        public bool isCubemap { get { return m_IsCubemap; } set { m_IsCubemap = value; } }
        public bool isPowerOfTwo { get { return m_IsPowerOfTwo; } set { m_IsPowerOfTwo = value; } }
        public int antiAliasing { get { return m_AntiAliasing; } set { m_AntiAliasing = value; } }

        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }
        public bool IsCreated() { return m_Created; }
        public void DiscardContents() { }
        public void DiscardContents(bool discardColor, bool discardDepth) { }
        public void MarkRestoreExpected() { }
        public void SetGlobalShaderProperty(string propertyName) { }
        public static bool SupportsStencil(RenderTexture rt) { return true; }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return GetTemporary(width, height, depthBuffer, format, RenderTextureReadWrite.Default, 1); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) { return GetTemporary(width, height, depthBuffer, format, readWrite, 1); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            var rt = new RenderTexture(width, height, depthBuffer, format, readWrite) { m_AntiAliasing = antiAliasing, name = "TempBuffer" };
            rt.Create();
            return rt;
        }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }

        internal static void ResetActive() { s_Active = null; }
    }

    // Plays by the real clock: isPlaying turns false once duration has passed, unless it loops.
    public sealed class MovieTexture : Texture
    {
        AudioClip m_AudioClip;
        float m_Duration = 1f;
        bool m_Loop;
        bool m_Playing;
        float m_PlayedBefore;
        float m_ResumedAt;

        MovieTexture() { }

        public AudioClip audioClip { get { return m_AudioClip ?? (m_AudioClip = AudioClip.Create(name, Mathf.Max(1, (int)(m_Duration * 44100)), 2, 44100, false, true)); } }
        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isReadyToPlay { get { return true; } }
        public bool isPlaying { get { return m_Playing && (m_Loop || Played() < m_Duration); } }

        float Played() { return m_PlayedBefore + (m_Playing ? Time.realtimeSinceStartup - m_ResumedAt : 0f); }

        // Resumes after Pause; after Stop or the end, starts over.
        public void Play()
        {
            if (isPlaying) return;
            if (m_Playing || m_PlayedBefore >= m_Duration) m_PlayedBefore = 0f;
            m_Playing = true;
            m_ResumedAt = Time.realtimeSinceStartup;
        }
        public void Pause()
        {
            if (!m_Playing) return;
            m_PlayedBefore = Played();
            m_Playing = false;
        }
        public void Stop() { m_Playing = false; m_PlayedBefore = 0f; }
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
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
