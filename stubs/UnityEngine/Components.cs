// Stand-in for the Unity engine's built-in components: Animator, ParticleSystem, AudioSource, Renderer, Material,
// Shader, Texture2D and Camera. No rendering, animation or sound output: each keeps the state the scripts set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Holds the int parameters. A parameter value that starts a clip with an animation event sends the event's
    // message to the object's scripts when the clip ends (clipLength seconds at speed 1), as Unity's clips do.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        internal Dictionary<int, string> clipEvents = new Dictionary<int, string>();
        internal float clipLength = 1, clipTime;
        internal string pendingEvent;
        internal static readonly List<Animator> playing = new List<Animator>();

        public float speed { get; set; } = 1;

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
            pendingEvent = clipEvents.TryGetValue(value, out var message) ? message : null;
            clipTime = 0;
            if (pendingEvent != null && !playing.Contains(this)) playing.Add(this);
        }

        internal void Advance(float dt)
        {
            if (destroyed || pendingEvent == null) playing.Remove(this);
            if (destroyed || pendingEvent == null || !enabled || !gameObject.activeInHierarchy || (clipTime += dt * speed) < clipLength) return;
            string message = pendingEvent;
            pendingEvent = null;
            playing.Remove(this);
            foreach (var c in gameObject.components.OfType<MonoBehaviour>().ToArray()) Engine.Send(c, message);
        }

        internal override void CopyTo(Component clone)
        {
            base.CopyTo(clone);
            var a = (Animator)clone;
            a.speed = speed;
            a.clipEvents = clipEvents;
            a.clipLength = clipLength;
            foreach (var p in ints) a.ints[p.Key] = p.Value;
        }
    }

    public class ParticleSystem : Component
    {
        float sizeMin = 1, sizeMax = 1;

        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public MainModule main => new MainModule(this);

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
        }

        // Writes go through to the particle system, as Unity's module structs do.
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve startSize
            {
                get => new MinMaxCurve(system.sizeMin, system.sizeMax);
                set { system.sizeMin = value.constantMin; system.sizeMax = value.constantMax; }
            }
        }

        internal override void CopyTo(Component clone)
        {
            var p = (ParticleSystem)clone;
            p.sizeMin = sizeMin;
            p.sizeMax = sizeMax;
        }
    }

    public class AudioSource : Behaviour
    {
        internal string clip = "";

        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        internal override void CopyTo(Component clone)
        {
            base.CopyTo(clone);
            var a = (AudioSource)clone;
            a.clip = clip;
            a.volume = volume;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        Material[] shared = { new Material(Shader.Find("Standard")) };
        bool instanced;

        // Reading material or materials gives this renderer its own copies, as in Unity.
        public Material material { get => materials[0]; set { shared = new[] { value }; instanced = true; } }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = shared.Select(m => new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }
                return shared;
            }
        }

        internal void SetShared(IEnumerable<Material> materials) { shared = materials.ToArray(); }

        internal override void CopyTo(Component clone)
        {
            var r = (Renderer)clone;
            r.shared = shared;
            r.instanced = false;
        }
    }

    public class MeshRenderer : Renderer { }

    public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public float farClipPlane { get; set; } = 1000;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        // The camera tagged MainCamera.
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        // A pinhole projection onto the screen; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float half = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * Math.Max(local.z, 1e-4f);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((local.x / (half * aspect) + 1) / 2 * Screen.width, (local.y / half + 1) / 2 * Screen.height, local.z);
        }

        internal override void CopyTo(Component clone)
        {
            base.CopyTo(clone);
            var c = (Camera)clone;
            c.fieldOfView = fieldOfView;
            c.depth = depth;
            c.cullingMask = cullingMask;
            c.farClipPlane = farClipPlane;
            c.clearFlags = clearFlags;
        }
    }
}
