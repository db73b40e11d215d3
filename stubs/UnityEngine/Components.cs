// Stand-in for the Unity engine (see README): animators, particles, audio and renderers keep the state the scripts set; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    /// <summary>Keeps its parameters; it plays no clips (the host fires animation events by SendMessage).</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] public string lastPlayed;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>Whether the trigger is set and not yet reset (a stand-in reading for the host).</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);
        public void Play(string stateName) { lastPlayed = stateName; }
        /// <summary>
        /// Does nothing here, whereas Unity's Animator.Update advances the state machine. Triggers
        /// therefore stay set until ResetTrigger or Rebind clears them, and are never consumed by a
        /// transition.
        /// </summary>
        public void Update(float deltaTime) { }
        public void Rebind() { parameters.Clear(); triggers.Clear(); }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool m_Playing = true;
        internal bool emissionEnabled = true;
        /// <summary>
        /// Only stored in this stub: isPlaying stays true until Stop or Pause even when looping is
        /// false. Unity ends a non-looping system by itself once its duration is over and its
        /// particles are gone.
        /// </summary>
        internal bool looping = true;
        internal Vector3 shapeScale = Vector3.one;
        public bool isPlaying => m_Playing;
        public bool isPaused { get; private set; }
        public void Play() { m_Playing = true; isPaused = false; }
        public void Play(bool withChildren) => Play();
        public void Stop() { m_Playing = false; isPaused = false; }
        public void Stop(bool withChildren) => Stop();
        public void Pause() { m_Playing = false; isPaused = true; }
        public void Clear() { }
        [Obsolete("use main.loop")] public bool loop { get => looping; set => looping = value; }
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public MainModule main => new MainModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
            [Obsolete("use scale")] public Vector3 box { get => ps.shapeScale; set => ps.shapeScale = value; }
        }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool loop { get => ps.looping; set => ps.looping = value; }
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Started;
        public bool isPlaying => m_Playing && (loop || clip == null || Time.unscaledTime - m_Started < clip.length);
        public float time { get => m_Playing ? Time.unscaledTime - m_Started : 0f; set => m_Started = Time.unscaledTime - value; }
        public void Play() { m_Playing = true; m_Started = Time.unscaledTime; }
        public void Stop() { m_Playing = false; }
        /// <summary>
        /// Pause acts as Stop here, so time then reads 0 and there is no UnPause. Unity keeps the
        /// playback position so that playback can resume from it.
        /// </summary>
        public void Pause() { m_Playing = false; }
        public void PlayOneShot(AudioClip c) { }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial;
        public Material material
        {
            // Returns the shared material itself, creating one only if none is set, so a change
            // made through it reaches every renderer sharing it. Unity's material getter instead
            // gives this renderer its own copy.
            get { if (sharedMaterial == null) sharedMaterial = new Material(); return sharedMaterial; }
            set => sharedMaterial = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class MeshRenderer : Renderer { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        [NonSerialized] readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
