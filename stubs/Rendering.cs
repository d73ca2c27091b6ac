// A stand-in for the Unity engine, written for this project: rendering data, camera, particles and
// audio. Nothing is drawn and no sound is played: the host's display reads the data, and a clip
// that starts playing prints a line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// Here only properties that have been set count. Unity's Material.HasProperty answers from
        /// the material's shader, whatever has been set.
        /// </summary>
        public bool HasProperty(string name) => properties.ContainsKey(name);
        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => properties.TryGetValue(name, out object value) ? (Color)value : default;
        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => properties.TryGetValue(name, out object value) ? (float)value : 0f;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => properties.TryGetValue(name, out object value) ? (Texture)value : null;
    }

    // One material slot: material and sharedMaterial are the same, with no copy.
    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public enum TextAnchor
    {
        MiddleCenter = 4
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; }
        public string text { get; set; }
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2
    }

    public class Camera : Component
    {
        public DepthTextureMode depthTextureMode { get; set; }

        public static Camera main => Engine.live.OfType<Camera>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
    }

    public class ParticleSystem : Component
    {
        float lifetime = 5f;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float startLifetime { get => system.lifetime; set => system.lifetime = value; }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Component
    {
        float startTime = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool isPlaying => clip != null && Time.time - startTime < clip.length;

        // Prints the clip's name: the stand-in for the speakers. A source of an unloaded scene is silent.
        public void Play()
        {
            if (clip != null && !destroyed)
            {
                startTime = Time.time;
                Console.WriteLine("[sound] " + clip.name);
            }
        }
    }
}
