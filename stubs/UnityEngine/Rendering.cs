// Engine stand-in for Unity: cameras, textures, materials, sprites and effects. Nothing draws, so
// the screen is a blank frame; a PNG of it is a real PNG file.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>A perspective camera with the Screen's aspect.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Find<Camera>()) if (c.CompareTag("MainCamera") && c.enabled) return c;
                return null;
            }
        }

        float TanY { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return Screen.width / (float)Screen.height; } }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * TanY * Aspect, (p.y / Screen.height * 2 - 1) * TanY, 1);
            // The ray starts at the camera, whereas Unity's starts on the near clipping plane.
            return new Ray(transform.position, transform.TransformDirection(local));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Mathf.UnrotateEuler(transform.eulerAngles, p - transform.position);
            return new Vector3((local.x / local.z / (TanY * Aspect) + 1) / 2 * Screen.width, (local.y / local.z / TanY + 1) / 2 * Screen.height, local.z);
        }

        public void Render()
        {
            // Nothing is drawn, and the target texture is only reset to opaque black.
            if (targetTexture != null) targetTexture.Clear();
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public enum TextureFormat { RGB24, ARGB32, RGBA32 }
    public enum RenderTextureFormat { ARGB32, Default }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal byte[] pixels;

        protected void Allocate(int w, int h) { width = w; height = h; Clear(); }

        /// <summary>The blank frame: opaque black.</summary>
        internal void Clear()
        {
            pixels = new byte[width * height * 4];
            for (int i = 3; i < pixels.Length; i += 4) pixels[i] = 255;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        /// <summary>
        /// Depth and format are ignored, and Create and Release do no work.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { Allocate(width, height); }
        public bool Create() { return true; }
        public void Release() { }
    }

    public class Texture2D : Texture
    {
        static readonly uint[] crcTable = CrcTable();

        public Texture2D(int width, int height) { Allocate(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Allocate(width, height); }

        /// <summary>Reads from the active RenderTexture, or from the screen (a blank frame).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture from = RenderTexture.active;
            if (from == null) { from = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.Default); }
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < from.width && sy < from.height && dx < width && dy < height)
                        Array.Copy(from.pixels, (sy * from.width + sx) * 4, pixels, (dy * width + dx) * 4, 4);
                }
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                raw.Write(pixels, y * width * 4, width * 4);
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            // The PNG is always 8-bit RGBA, whatever TextureFormat was given, whereas Unity writes
            // no alpha channel for an RGB24 texture.
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            byte[] tail = new byte[4];
            BigEndian(tail, 0, crc ^ 0xFFFFFFFF);
            s.Write(tail);
        }

        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static uint[] CrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            // Unity scales the source to fit the destination, but here the overlap is copied pixel
            // for pixel and the rest stays black.
            dest.Clear();
            for (int y = 0; y < Math.Min(source.height, dest.height); y++)
                Array.Copy(source.pixels, y * source.width * 4, dest.pixels, y * dest.width * 4, Math.Min(source.width, dest.width) * 4);
        }
    }

    /// <summary>Reads a file path.</summary>
    public class WWW
    {
        public readonly byte[] bytes;
        public bool isDone { get { return true; } }

        public WWW(string url) { bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url); }
    }

    public class Material : Object { }
    public class Sprite : Object { }

    public class MeshRenderer : Component
    {
        /// <summary>
        /// The materials getter clones only this array and keeps the same Material objects, whereas
        /// Unity's getter gives new instances of each material.
        /// </summary>
        Material[] shared = new Material[1];
        /// <summary>A copy, as in Unity.</summary>
        public Material[] materials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float duration = 1;
        bool playing;
        double stopAt;

        public bool isPlaying { get { return playing && (loop || Time.now < stopAt); } }
        public void Play() { playing = true; stopAt = Time.now + duration; }
        public void Stop() { playing = false; }
    }
}
