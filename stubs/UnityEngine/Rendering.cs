// Stand-in for the Unity engine (not Unity's code): a blank renderer, silent sound and particles, and
// animation that runs the scripts attached to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        /// <summary>RGB, three bytes a pixel; nothing is drawn, so an image stays blank.</summary>
        internal byte[] pixels;
        internal byte[] Pixels => pixels ?? (pixels = new byte[width * height * 3]);
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        byte[] read;
        string readFrom;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Reads the active render texture, or the screen, into this texture's pending pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // The source rectangle and destination offsets are ignored and the whole source is
            // taken, unlike Unity, which copies only that rectangle to destX, destY.
            var from = RenderTexture.active;
            read = from != null ? (byte[])from.Pixels.Clone() : new byte[Screen.width * Screen.height * 3];
            readFrom = from != null ? from.name : "screen";
        }

        /// <summary>Makes the pixels read the texture's own.</summary>
        public void Apply()
        {
            if (read == null) return;
            pixels = read;
            // Apply also renames the texture after its source; Unity's Apply leaves the name
            // alone.
            name = readFrom;
            read = null;
        }

        /// <summary>A valid PNG of the texture's pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new byte[(width * 3 + 1) * height];
            for (int y = 0; y < height; y++)
                Array.Copy(Pixels, y * width * 3, raw, y * (width * 3 + 1) + 1, Math.Min(width * 3, Pixels.Length - y * width * 3));
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(width));
            header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true)) z.Write(raw);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream png, string type, byte[] body)
        {
            var typed = Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
            png.Write(BigEndian(body.Length));
            png.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (var b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(BigEndian((int)~crc));
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }

        /// <summary>Renders this camera's view, blank, into its target texture.</summary>
        public void Render()
        {
            if (targetTexture == null) return;
            targetTexture.pixels = new byte[targetTexture.width * targetTexture.height * 3];
            // Render renames the target texture after the camera, which Unity does not do.
            targetTexture.name = "view of " + name;
        }
    }

    public class Sprite : Object { }

    public class Gradient { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public Material(Material source) : this(source.name) { colors = new Dictionary<string, Color>(source.colors); }
        public void SetColor(string property, Color color) => colors[property] = color;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        /// <summary>Each renderer has its own copy of the material, as reading .material gives in the engine.</summary>
        public Material material { get; set; } = new Material("Default");
        internal override void OnCloned() => material = new Material(material);
    }

    public class MeshRenderer : Renderer { }

    public class Canvas : Behaviour { }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts 0.5 s unless set; in Unity, length is read-only and comes from the
        /// sound data.
        /// </summary>
        public float length { get; set; } = 0.5f;
    }

    /// <summary>Makes no sound; a clip counts as playing for its length.</summary>
    public class AudioSource : Behaviour
    {
        float playingUntil;
        public bool isPlaying => Time.time < playingUntil;
        public void PlayOneShot(AudioClip clip) => playingUntil = Math.Max(playingUntil, Time.time + (clip ? clip.length : 0));
        public void Stop() => playingUntil = 0;
    }

    /// <summary>Shows nothing; it only knows whether it plays.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>The legacy animation: plays and stops clips by name.</summary>
    public class Animation : Behaviour
    {
        public string playing { get; private set; }
        /// <summary>
        /// Play always returns true, even for a clip name that was never added, while Unity returns
        /// false when there is no such clip.
        /// </summary>
        public bool Play(string clip) { playing = clip; return true; }
        public void Stop(string clip) { if (playing == clip) playing = null; }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash => stateName.GetHashCode();
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => name == stateName;
    }

    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Plays named states of a set length and calls the behaviours attached to it each frame.</summary>
    public class Animator : Behaviour
    {
        /// <summary>
        /// Every state lasts stateLength, while in Unity a state's length comes from its clip.
        /// </summary>
        public float stateLength = 0.5f;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        AnimatorStateInfo state;
        bool entered;
        float elapsed;

        public void Play(string stateName)
        {
            state = new AnimatorStateInfo { stateName = stateName };
            entered = false;
            elapsed = 0;
        }

        internal void Advance()
        {
            if (state.stateName == null || !enabled) return;
            if (!entered)
            {
                entered = true;
                foreach (var b in behaviours.ToList()) b.OnStateEnter(this, state, 0);
            }
            elapsed += Time.deltaTime;
            state.normalizedTime = elapsed / stateLength;
            foreach (var b in behaviours.ToList()) b.OnStateUpdate(this, state, 0);
        }
    }
}
