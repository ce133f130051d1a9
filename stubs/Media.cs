// Stand-in for what Unity shows and plays (UnityEngine.AudioClip, AudioSource, Renderer,
// SkinnedMeshRenderer, Material, Shader, Sprite, ParticleSystem, LineRenderer, Light, Camera,
// RenderSettings, Animation, and UnityEngine.UI's Text and Image): plain values that the example's
// `look` prints. Each sound that plays and each change of an active text is printed.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
        // A blank placeholder: a name and a length in seconds.
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        float busyUntil = -1f;
        bool looping;

        public bool isPlaying => enabled && gameObject.activeInHierarchy && (looping || Time.time < busyUntil);

        public void Play()
        {
            if (!enabled || clip == null) return;
            looping = loop;
            Sound(clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (!enabled || oneShot == null) return;
            Sound(oneShot);
        }

        public void Stop() { looping = false; busyUntil = -1f; }

        void Sound(AudioClip c)
        {
            busyUntil = System.Math.Max(busyUntil, Time.time + c.length);
            Engine.Print($"sound '{c.name}' on {name}{(looping ? " (looping)" : "")}");
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        // A shader that the host makes known; Find answers null for any other name.
        public Shader(string name) { this.name = name; known[name] = this; }
        public static Shader Find(string name) => known.TryGetValue(name, out var s) ? s : null;

        static readonly List<string> ids = new List<string>();
        public static int PropertyToID(string name)
        {
            if (!ids.Contains(name)) ids.Add(name);
            return ids.IndexOf(name);
        }
        internal static string IdName(int id) => ids[id];
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader shader) { this.shader = shader; }
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(string name) => floats.TryGetValue(Shader.PropertyToID(name), out var v) ? v : 0f;
        public override string ToString() => string.Join(" ", new[] { color.ToString() }.Concat(floats.Select(f => $"{Shader.IdName(f.Key)}={f.Value:0.###}")));
    }

    public class Renderer : Component
    {
        Material own;

        // The renderer's own material, made on first use: no two renderers share one.
        public Material material => own ??= new Material((Shader)null);

        // The object's box: a unit cube at its position, times its scale.
        public Bounds bounds
        {
            get { var s = transform.lossyScale; return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z))); }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Sprite : Object
    {
        // A blank placeholder with a name.
        public Sprite(string name) { this.name = name; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>How long one play lasts; 0 plays until Stop.</summary>
        public float duration;
        float playingUntil = -1f;
        bool playing;
        public bool isPlaying => playing && (duration <= 0 || Time.time < playingUntil);
        public void Play() { playing = true; playingUntil = Time.time + duration; }
        public void Stop() { playing = false; }
    }

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Light : Behaviour { public float intensity = 1f; }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public static Camera[] allCameras => Engine.Active<Camera>().Where(c => c.enabled).ToArray();
    }

    public static class RenderSettings { public static float fogDensity = 0.01f; }

    public class Animation : Behaviour
    {
        public string playing;
        public bool Play(string animation) { playing = animation; return true; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text
        {
            get => m_Text;
            set
            {
                if (value == m_Text) return;
                m_Text = value;
                if (gameObject != null && gameObject.activeInHierarchy) Engine.Print($"text {name}: {value.Replace("\n", "\\n")}");
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
