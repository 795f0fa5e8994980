// Stand-in for Unity's legacy animation: Animation, AnimationState, AnimationClip, AnimationEvent,
// WrapMode, PlayMode. Nothing moves (there are no curves): a clip is a length and a list of events.
// Playing states advance in Update by Time.deltaTime * speed and fire their events (functionName at
// time) to the scripts on the GameObject; at the end a Once clip stops and rewinds, a Loop or PingPong
// clip wraps, a ClampForever clip holds. A clip that is played but missing is added as a blank clip of
// AnimationClip.BlankLength seconds, so code waiting for it goes on. Animation is a MonoBehaviour here
// only so that the player loop ticks it. Written for this project from the game's calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Play creates a state for a missing clip and resets m_Plays. Update steps each enabled state.
    /// Step hands each time window to Fire, which sends due events through Send. Fire stops as soon
    /// as a receiver has stopped, restarted or destroyed the animation, and m_Plays is how it
    /// notices a restart.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; } = SendMessageOptions.RequireReceiver;
        public AnimationState animationState { get; internal set; }
    }

    public class AnimationClip : Object
    {
        public const float BlankLength = 0.5f;

        List<AnimationEvent> m_Events = new List<AnimationEvent>();

        /// <summary>
        /// In Unity length is read-only and comes from the clip's curves; here it can be set and
        /// starts at BlankLength.
        /// </summary>
        public float length { get; set; } = BlankLength;
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
        }

        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }

        internal List<AnimationEvent> SortedEvents()
        {
            var list = new List<AnimationEvent>(m_Events);
            list.Sort((a, b) => a.time.CompareTo(b.time));
            return list;
        }
    }

    public sealed class AnimationState
    {
        internal int m_Plays;

        internal AnimationState(string name, AnimationClip clip, WrapMode wrapMode)
        {
            this.name = name;
            this.clip = clip;
            this.wrapMode = wrapMode;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        /// <summary>
        /// Nothing here blends by weight, and layer only decides which states Play stops, whereas
        /// Unity mixes the states of a layer by their weights.
        /// </summary>
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : MonoBehaviour
    {
        // Copied by Instantiate: the clips. The states are each copy's own.
        AnimationClip m_Clip;
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        List<string> m_ClipNames = new List<string>();
        bool m_PlayAutomatically = true;
        WrapMode m_WrapMode;
        [NonSerialized] Dictionary<string, AnimationState> m_States;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        Dictionary<string, AnimationState> States()
        {
            if (m_States == null)
            {
                m_States = new Dictionary<string, AnimationState>();
                for (int i = 0; i < m_Clips.Count; i++) m_States[m_ClipNames[i]] = NewState(m_ClipNames[i], m_Clips[i]);
            }
            if (m_Clip != null && !m_States.ContainsKey(m_Clip.name)) AddClip(m_Clip, m_Clip.name);
            return m_States;
        }

        AnimationState NewState(string name, AnimationClip clip)
        {
            return new AnimationState(name, clip, clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_WrapMode);
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                return name != null && States().TryGetValue(name, out s) ? s : null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null || newName == null) return;
            int i = m_ClipNames.IndexOf(newName);
            if (i >= 0) { m_Clips[i] = clip; }
            else { m_Clips.Add(clip); m_ClipNames.Add(newName); }
            if (m_States != null) m_States[newName] = NewState(newName, clip);
        }



        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States().Values) if (s.enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode) { return m_Clip != null && Play(m_Clip.name, mode); }

        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }

        public bool Play(string name, PlayMode mode)
        {
            if (name == null) return false;
            AnimationState state = this[name];
            if (state == null)
            {
                AddClip(new AnimationClip { name = name }, name);
                state = this[name];
            }
            foreach (AnimationState s in States().Values)
                if (s != state && s.enabled && (mode == PlayMode.StopAll || s.layer == state.layer)) { s.enabled = false; s.time = 0f; }
            if (!state.enabled)
            {
                state.enabled = true;
                state.time = 0f;
                state.m_Plays++;
                m_Fresh.Add(state);
            }
            return true;
        }

        public void CrossFade(string name) { Play(name); }
        /// <summary>
        /// fadeLength is ignored: the clip starts at once and the other states in its layer stop on
        /// the spot, where Unity blends their weights over fadeLength.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }

        public void Stop()
        {
            foreach (AnimationState s in States().Values) { s.enabled = false; s.time = 0f; }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) { s.enabled = false; s.time = 0f; }
        }

        // States just started: their events at time 0 fire on the first step.
        [NonSerialized] HashSet<AnimationState> m_Fresh = new HashSet<AnimationState>();

        void OnEnable()
        {
            if (m_PlayAutomatically && m_Clip != null) Play();
        }

        void Update()
        {
            var playing = new List<AnimationState>();
            foreach (AnimationState s in States().Values) if (s.enabled) playing.Add(s);
            foreach (AnimationState s in playing)
            {
                if (m_Destroyed || !isActiveAndEnabled) return;
                if (s.enabled) Step(s, Time.deltaTime * s.speed);
            }
        }

        void Step(AnimationState s, float dt)
        {
            bool fresh = m_Fresh.Remove(s);
            // Once a state's first step has run, a zero or negative step changes nothing, so a
            // negative speed never plays a clip backwards as it does in Unity.
            if (dt <= 0f && !fresh) return;
            int plays = s.m_Plays;
            float length = s.length;
            WrapMode mode = s.wrapMode == WrapMode.Default ? WrapMode.Once : s.wrapMode;
            // PingPong wraps back to 0 like Loop, where Unity plays every second pass backwards.
            bool wraps = (mode == WrapMode.Loop || mode == WrapMode.PingPong) && length > 0f;
            float from = s.time;
            float to = from + Math.Max(dt, 0f);
            while (wraps && to >= length)
            {
                if (!Fire(s, plays, from, length, fresh)) return;
                to -= length;
                from = 0f;
                fresh = true;
            }
            if (!wraps && to >= length)
            {
                if (!Fire(s, plays, from, length, fresh)) return;
                if (mode == WrapMode.ClampForever) { s.time = length; return; }
                s.enabled = false;
                s.time = 0f;
                return;
            }
            if (!Fire(s, plays, from, to, fresh)) return;
            s.time = to;
        }

        // Fires the events in (from, to] ([from, to] when fresh); false if the state was stopped,
        // restarted or the object destroyed meanwhile.
        bool Fire(AnimationState s, int plays, float from, float to, bool fresh)
        {
            foreach (AnimationEvent e in s.clip.SortedEvents())
            {
                if (e.time < from || e.time > to || (e.time == from && !fresh)) continue;
                e.animationState = s;
                Send(e);
                if (m_Destroyed || !s.enabled || s.m_Plays != plays) return false;
            }
            return true;
        }

        void Send(AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && !(c is Animation) && !c.m_Destroyed && PlayerLoop.Send(mb, e.functionName, Argument(mb, e)))
                    received = true;
            if (!received && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver! (" + name + ")");
        }

        // The parameter the receiver's one-argument method takes, by its type.
        static object Argument(MonoBehaviour mb, AnimationEvent e)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != e.functionName || m.IsGenericMethod || m.GetParameters().Length != 1) continue;
                    Type p = m.GetParameters()[0].ParameterType;
                    if (p == typeof(string)) return e.stringParameter;
                    if (p == typeof(float)) return e.floatParameter;
                    if (p == typeof(int)) return e.intParameter;
                    if (p == typeof(AnimationEvent)) return e;
                    return e.objectReferenceParameter;
                }
            return null;
        }
    }
}
