// Stand-in for the Unity engine's camera, sprites, textures, particles and audio. There is no
// renderer here: a sprite is a name, a captured frame is blank, a particle effect lives for a
// fixed time and a sound plays silently.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Engine.FindAll<Camera>().Find(camera => camera.CompareTag("MainCamera")); }
        }

        private float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 at = transform.position;
            return new Vector3(
                at.x + (point.x / Screen.width * 2f - 1f) * HalfWidth,
                at.y + (point.y / Screen.height * 2f - 1f) * orthographicSize,
                at.z + point.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 point)
        {
            Vector3 at = transform.position;
            return new Vector3(
                ((point.x - at.x) / HalfWidth + 1f) / 2f,
                ((point.y - at.y) / orthographicSize + 1f) / 2f,
                point.z - at.z);
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        private readonly byte[] rgb;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            rgb = new byte[width * height * 3];
        }

        /// <summary>
        /// Copies the screen into the texture. Nothing is drawn here, so the frame is blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Array.Clear(rgb, 0, rgb.Length);
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder builder = PngBuilder.Create(width, height, false);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 3;
                    builder.SetPixel(rgb[i], rgb[i + 1], rgb[i + 2], x, y);
                }
            }
            using (var memory = new MemoryStream())
            {
                builder.Save(memory);
                return memory.ToArray();
            }
        }
    }

    /// <summary>
    /// Alive for Lifetime seconds of game time after its object is shown.
    /// </summary>
    public class ParticleSystem : Component
    {
        private const double Lifetime = 0.5;
        private double shownAt;

        public bool IsAlive()
        {
            return Time.time - shownAt < Lifetime;
        }

        internal override void Enabled(bool on)
        {
            if (on)
            {
                shownAt = Time.time;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public float volume = 1f;

        public void Play()
        {
        }
    }
}
