// Stand-ins for Unity's engine components that the game uses: Camera, Canvas, CanvasGroup,
// Renderer/SpriteRenderer, Animator (clips and their end events from the prefab file),
// AudioSource (remembers what plays) and ParticleSystem. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A component that the loop advances once a frame while it is live.</summary>
    internal interface ITicking
    {
        void Tick();
    }

    /// <summary>Screen = world on the canvas: the camera maps them one to one.</summary>
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }

        public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

        public Vector3 ViewportToWorldPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return WorldToViewportPoint(p); }
    }

    public class Canvas : Behaviour
    {
        [SerializeField]
        private int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material m_Material;

        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    /// <summary>An animation clip as the prefab file gives it: its length and the events it sends.</summary>
    [Serializable]
    public class AnimationClipData
    {
        public string name;
        public float length = 1;
        public bool loop;
        public List<AnimationEventData> events = new List<AnimationEventData>();
    }

    [Serializable]
    public class AnimationEventData
    {
        public float time;
        public string function;
    }

    /// <summary>Plays a clip by name; its events are sent to the object's scripts as time passes.</summary>
    public class Animator : Behaviour, ITicking
    {
        public List<AnimationClipData> clips = new List<AnimationClipData>();
        [SerializeField]
        private string m_DefaultClip;
        private AnimationClipData m_Current;
        private float m_Time;

        public void Play(string stateName)
        {
            m_Current = clips.FirstOrDefault(c => c.name == stateName) ?? new AnimationClipData { name = stateName, loop = true };
            m_Time = 0;
        }

        void ITicking.Tick()
        {
            if (m_Current == null)
            {
                if (m_DefaultClip == null) return;
                Play(m_DefaultClip);
            }
            var clip = m_Current;
            float before = m_Time;
            m_Time += Time.deltaTime;
            foreach (var e in clip.events)
            {
                if (e.time > before && e.time <= m_Time || (before == 0 && e.time == 0))
                {
                    gameObject.SendMessage(e.function);
                }
            }
            if (m_Time >= clip.length && clip.loop && clip.length > 0) m_Time -= clip.length;
        }
    }

    /// <summary>Plays nothing aloud: it remembers its clip, whether it plays, and its volume.</summary>
    public class AudioSource : Behaviour, ITicking
    {
        public AudioClip clip;
        public bool loop;
        [SerializeField]
        private float m_Volume = 1;
        private float m_Time = -1;
        private bool m_Paused;

        /// <summary>Every clip started, in order (for the screen listing).</summary>
        public static readonly List<string> Played = new List<string>();

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying { get { return m_Time >= 0 && !m_Paused && clip != null; } }

        public void Play()
        {
            m_Time = 0;
            m_Paused = false;
            if (clip != null) Played.Add(clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Played.Add(oneShot.name);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale) { PlayOneShot(oneShot); }

        public void Stop()
        {
            m_Time = -1;
            m_Paused = false;
        }

        public void Pause() { m_Paused = true; }

        public void UnPause() { m_Paused = false; }

        void ITicking.Tick()
        {
            if (!isPlaying) return;
            m_Time += Time.deltaTime;
            if (!loop && m_Time > clip.length) m_Time = -1;
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }
}
