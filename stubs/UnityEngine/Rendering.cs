// Stand-in for the Unity engine (not Unity's code): no renderer and no sound device here. The camera
// only maps between the screen and the world; textures are blank; sounds are written to the console.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic, looking along its forward axis over Screen.width × Screen.height pixels, with
    /// orthographicSize world units from the screen's centre to its top.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Always the whole screen here; in Unity it follows the camera's viewport rectangle.
        /// </summary>
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        float Unit { get { return orthographicSize * 2 / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 offset = new Vector3(pos.x - Screen.width / 2f, pos.y - Screen.height / 2f, 0) * Unit;
            return new Ray(transform.position + transform.rotation * offset, transform.rotation * Vector3.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + d.x / Unit, Screen.height / 2f + d.y / Unit, d.z);
        }

        /// <summary>
        /// Renders nothing here, unlike Unity, where it draws the camera's view into its target
        /// texture.
        /// </summary>
        public void Render() { }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class Material : Object { }
    public class Sprite : Object { }

    public enum TextureFormat { RGB24 }

    public class RenderTexture : Object
    {
        public static RenderTexture active { get; set; }
        /// <summary>
        /// The size and depth are ignored and nothing is allocated, unlike Unity's RenderTexture.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>
        /// Nothing is drawn, so the pixels stay blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(width));
            header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
                for (int row = 0; row < height; row++)
                {
                    z.WriteByte(0);
                    z.Write(pixels, row * width * 3, width * 3);
                }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian(data.Length));
            s.Write(body);
            s.Write(BigEndian((int)~crc));
        }
    }

    public class AudioListener : Behaviour { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        /// <summary>
        /// Only logs the clip's name here, where Unity would play the clip through the audio
        /// device.
        /// </summary>
        public void Play() { Debug.Log("sound: " + (clip == null ? "none" : clip.name)); }
    }
}
