// Stand-in for Unity's built-in components and assets the scripts use: Animator (no controller
// assets: parameters are stored and the state is the one last entered), AudioSource and AudioClip
// (timing only, no sound), AudioListener, Camera (draws nothing), TextMesh, renderers, materials,
// shaders, particles, sprites and textures with blank pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        public bool IsName(string name) => string.Equals(state, name, StringComparison.OrdinalIgnoreCase);
    }

    public class Animator : Behaviour, IEnginePart
    {
        public const string EntryState = "Movement";

        public float speed = 1;
        /// <summary>Moves the object by vSpeed and the strafe bools, as the avatar's clips would.</summary>
        public bool applyRootMotion;
        [NonSerialized] Dictionary<string, float> floats = new();
        [NonSerialized] Dictionary<string, bool> bools = new();
        [NonSerialized] Dictionary<int, float> layerWeights = new();
        [NonSerialized] string state = EntryState;
        [NonSerialized] string enteredBy;
        [NonSerialized] float stateTime;
        readonly List<(string state, float time, string function)> events = new();
        readonly Dictionary<string, string> triggerStates = new();
        readonly HashSet<string> lastingStates = new(StringComparer.OrdinalIgnoreCase);

        public const float WalkSpeed = 2;

        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            bools[name] = value;
            if (value && !was) Enter(name, 0, "bool");
            else if (enteredBy == "bool" && string.Equals(state, name, StringComparison.OrdinalIgnoreCase)) Enter(EntryState, 0, null);
        }

        public void SetTrigger(string name)
        {
            string next = triggerStates.TryGetValue(name, out var named) ? named : name;
            Enter(next, 0, lastingStates.Contains(next) ? null : "trigger");
        }

        public void ResetTrigger(string name) { }
        public void Play(string stateName, int layer, float normalizedTime) => Enter(stateName, normalizedTime, null);
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state, normalizedTime = stateTime };
        /// <summary>States change at once here, with no transition between them, so there is never
        /// a next state.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();

        /// <summary>An event of the clips there are none of: each time the state passes that
        /// point of its loop, the function is sent to this object (Player).</summary>
        public void AddEvent(string stateName, float time, string function) => events.Add((stateName, time, function));

        /// <summary>What the controller asset would say (Player): the state a trigger leads to,
        /// where it is not named after it.</summary>
        public void AddTransition(string trigger, string stateName) => triggerStates[trigger] = stateName;

        /// <summary>A state that does not end by itself, as a death (Player).</summary>
        public void AddLastingState(string stateName) => lastingStates.Add(stateName);

        void Enter(string name, float time, string how)
        {
            state = name;
            stateTime = time;
            enteredBy = how;
        }

        void IEnginePart.Tick(float dt)
        {
            float before = stateTime;
            stateTime += dt * speed;
            foreach (var e in events)
                if (e.state == state && Math.Floor(before - e.time) < Math.Floor(stateTime - e.time)) Engine.Send(gameObject, e.function, false);
            if (enteredBy == "trigger" && stateTime >= 1) Enter(EntryState, 0, null);
            if (!applyRootMotion) return;
            float side = (GetBool("strafeRight") ? 1 : 0) - (GetBool("strafeLeft") ? 1 : 0);
            var step = new Vector3(side, 0, GetFloat("vSpeed")) * WalkSpeed * dt;
            transform.position += transform.rotation * step;
        }

        public override string ToString() => $"state {state} t={stateTime:0.##}"
            + string.Concat(floats.Select(p => $" {p.Key}={p.Value:0.##}")) + string.Concat(bools.Select(p => $" {p.Key}={p.Value}"))
            + string.Concat(layerWeights.Select(p => $" layer{p.Key}={p.Value:0.##}"));
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public class AudioSource : Behaviour, IEnginePart
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public float spatialBlend;
        [NonSerialized] bool playing;
        [NonSerialized] float played;

        public bool isPlaying => playing;

        public void Play()
        {
            playing = clip != null;
            played = 0;
        }

        public void Stop() => playing = false;
        public void Pause() => playing = false;

        void IEnginePart.Tick(float dt)
        {
            played += dt;
            if (playing && !loop && played >= clip.length) playing = false;
        }

        public override string ToString() => $"{(playing ? "playing" : "silent")} {clip?.name} volume={volume:0.##}";
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public Color backgroundColor;
        public RenderTexture targetTexture;

        public static Camera main => Engine.SceneComponents.OfType<Camera>()
            .FirstOrDefault(c => c.enabled && !c.destroyed && c.tag == "MainCamera" && c.go.activeInHierarchy);

        public void Render() { }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Shader : Object
    {
        internal static Dictionary<string, Shader> registry = new();
        static readonly Dictionary<string, int> ids = new();

        public static Shader Find(string name) => registry.TryGetValue(name, out var s) ? s : null;
        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;

        /// <summary>Makes a shader findable by name (Player).</summary>
        public static void Register(string name) => registry[name] = new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        readonly Dictionary<int, float> floats = new();

        public Material(Shader shader) { this.shader = shader; }
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var v) ? v : 0;
    }

    public class Renderer : Component
    {
        Material shared;
        public Material material { get => shared ??= new Material(null); set => shared = value; }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Sprite : Object { }

    public enum TextureFormat { RGB24 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal byte[] pixels;

        protected void Size(int w, int h)
        {
            width = w;
            height = h;
            pixels = new byte[w * h * 3];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) => Size(width, height);
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) => Size(width, height);
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) => Size(width, height);

        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (RenderTexture.active == null) return;
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height && y + destY < height && y + (int)source.y < from.height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width && x + (int)source.x < from.width; x++)
                    Array.Copy(from.pixels, ((y + (int)source.y) * from.width + x + (int)source.x) * 3, pixels, ((y + destY) * width + x + destX) * 3, 3);
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                raw.Write(pixels, y * width * 3, width * 3);
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            BigEndian(len, 0, data.Length);
            s.Write(len);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            BigEndian(c, 0, (int)~crc);
            s.Write(c);
        }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(1280, 720);
    }
}
