// Stand-in for the Unity engine: camera, renderers, materials, sprites, textures (with a small PNG codec for
// LoadImage/EncodeToPNG), GUITexture, particles, fonts and audio. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>Orthographic, size 5, at the origin: maps the 640 × 1136 screen to world units and back.</summary>
    public class Camera : Behaviour
    {
        internal static Camera s_main;

        public static Camera main
        {
            get
            {
                // Unity's Camera.main gives the first enabled camera tagged MainCamera, or null
                // when there is none. This stub instead creates a camera on a new GameObject the
                // first time it is read and reuses it while it exists.
                if (s_main == null) s_main = new GameObject("Main Camera").AddComponent<Camera>();
                return s_main;
            }
        }

        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;
        /// <summary>
        /// Unity's pixelWidth and pixelHeight follow the camera's viewport rect. Here they are
        /// always the whole screen.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        float Unit { get { return pixelHeight / (2 * orthographicSize); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Only the camera's position is used. Unlike Unity, this ignores the camera's
            // rotation, projection mode and clip planes, so the mapping matches Unity only for an
            // unrotated orthographic camera looking along +z.
            return new Vector3(c.x + (p.x - pixelWidth / 2f) / Unit, c.y + (p.y - pixelHeight / 2f) / Unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) * Unit + pixelWidth / 2f, (w.y - c.y) * Unit + pixelHeight / 2f, w.z - c.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        Material m_material;

        public Material material
        {
            get { if (m_material == null) m_material = new Material { name = name }; return m_material; }
            set { m_material = value; }
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds(transform.position, size);
            }
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    /// <summary>Nothing is drawn: a shader's values are not kept.</summary>
    public class Material : Object
    {
        public void SetColor(string property, Color value) { }
        public void SetFloat(string property, float value) { }
        internal override Object CloneAsset() { return new Material { name = name }; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// <summary>
        /// Unity places a sprite's bounds relative to its pivot, so a sprite pivoted at its
        /// bottom-left corner has its centre at half its size. This stub always centres the bounds
        /// on zero, which matches Unity only for a centred pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
        }
    }

    public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            m_pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return Color.clear;
            // Out-of-range coordinates are always clamped to the edge here, whatever wrapMode
            // says, whereas Unity repeats them when wrapMode is Repeat. GetPixelBilinear reads
            // through this method, so its edge samples clamp as well.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return m_pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            m_pixels[y * width + x] = c;
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy);
            float tx = fx - x, ty = fy - y;
            Color a = Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx);
            Color b = Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx);
            return Color.Lerp(a, b, ty);
        }

        public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>Nothing is rendered: reading the screen gives blank pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.clear);
        }

        internal override Object CloneAsset()
        {
            Texture2D t = new Texture2D(width, height, format, false) { name = name };
            t.SetPixels(m_pixels);
            return t;
        }

        /// <summary>Decodes an 8-bit, non-interlaced PNG (grey, RGB or RGBA); other data leaves the texture as it was.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                int w, h;
                Color[] pixels = Png.Decode(data, out w, out h);
                if (pixels == null) return false;
                width = w; height = h; m_pixels = pixels;
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] EncodeToPNG() { return Png.Encode(m_pixels, width, height); }
    }

    /// <summary>A small PNG codec: bottom-up Unity pixel rows to top-down PNG rows and back.</summary>
    static class Png
    {
        static readonly byte[] kSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_crcTable;

        public static byte[] Encode(Color[] pixels, int w, int h)
        {
            MemoryStream raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(kSignature, 0, 8);
            byte[] ihdr = new byte[13];
            Put(ihdr, 0, (uint)w); Put(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static Color[] Decode(byte[] data, out int w, out int h)
        {
            w = h = 0;
            for (int i = 0; i < 8; i++) if (data[i] != kSignature[i]) return null;
            int pos = 8, colorType = 0;
            MemoryStream idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (int)Get(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int body = pos + 8;
                if (type == "IHDR")
                {
                    w = (int)Get(data, body); h = (int)Get(data, body + 4);
                    if (data[body + 8] != 8 || data[body + 12] != 0) return null;
                    colorType = data[body + 9];
                }
                else if (type == "IDAT") idat.Write(data, body, len);
                else if (type == "IEND") break;
                pos = body + len + 4;
            }
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (channels == 0 || w == 0) return null;
            idat.Position = 0;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
            byte[] r = raw.ToArray();
            int stride = w * channels;
            byte[] prev = new byte[stride], cur = new byte[stride];
            Color[] pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                int filter = r[y * (stride + 1)];
                Array.Copy(r, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(cur[i] + add);
                }
                for (int x = 0; x < w; x++)
                {
                    int o = x * channels;
                    byte cr = cur[o], cg = channels >= 3 ? cur[o + 1] : cr, cb = channels >= 3 ? cur[o + 2] : cr;
                    byte ca = channels == 4 ? cur[o + 3] : channels == 2 ? cur[o + 1] : (byte)255;
                    pixels[(h - 1 - y) * w + x] = new Color32(cr, cg, cb, ca);
                }
                byte[] t = prev; prev = cur; cur = t;
            }
            return pixels;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] head = new byte[8];
            Put(head, 0, (uint)body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(head, 4, 4, 0xffffffff);
            crc = Crc(body, 0, body.Length, crc) ^ 0xffffffff;
            byte[] tail = new byte[4];
            Put(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(byte[] b, int off, int len, uint crc)
        {
            if (s_crcTable == null)
            {
                s_crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
                    s_crcTable[n] = c;
                }
            }
            for (int i = off; i < off + len; i++) crc = s_crcTable[(crc ^ b[i]) & 0xff] ^ (crc >> 8);
            return crc;
        }

        static void Put(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static uint Get(byte[] b, int o) { return (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]); }
    }

    /// <summary>The old full-screen GUI texture (the logo splash).</summary>
    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1;
        bool m_playing;
        public bool isPlaying { get { return m_playing && gameObject.activeInHierarchy; } }
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Clear() { }
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    /// <summary>Plays in real time: a clip that is not looped stops by itself after its length (over the pitch).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1;
        bool m_playing;
        float m_startTime;

        public bool isPlaying
        {
            get
            {
                if (!m_playing || !gameObject.activeInHierarchy) return false;
                if (!loop && clip != null && (Time.unscaledTime - m_startTime) * Math.Abs(pitch) >= clip.length) m_playing = false;
                return m_playing;
            }
        }

        public void Play() { m_playing = clip != null; m_startTime = Time.unscaledTime; }
        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
    }

}
