// Stand-in for the Unity engine's animation, plain: an Animation keeps the clips named in its view
// (`clips="Name:length,..."`, default 1 s); Play/CrossFade make one play for its length in game time and
// clip events fire at their time through SendMessage. An Animator keeps its parameters; its current state
// is the first of its view's `states="Name=boolParam:length,..."` whose parameter is set (a state without
// a parameter always qualifies).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public enum AnimationBlendMode { Blend = 0 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        /// <summary>
        /// Settable here with a default of 1 second; Unity's AnimationClip.length is read-only and
        /// comes from the clip's curves.
        /// </summary>
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Default;
        public void AddEvent(AnimationEvent e) { events.Add(e); }
    }

    /// <summary>A reference to an engine-side state; true while it exists.</summary>
    public class TrackedReference
    {
        /// <summary>
        /// True for any non-null reference here; Unity also reports false once the engine-side
        /// object is gone.
        /// </summary>
        public static implicit operator bool(TrackedReference r) { return r != null; }
    }

    public sealed class AnimationState : TrackedReference
    {
        internal Animation owner;
        public AnimationClip clip { get; internal set; }
        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }
        public float time;
        public float speed = 1f;
        public float weight = 1f;
        public int layer;
        public bool enabled;
        public AnimationBlendMode blendMode;
        internal WrapMode mWrap = WrapMode.Default;
        public WrapMode wrapMode { get { return mWrap != WrapMode.Default ? mWrap : clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode; } set { mWrap = value; } }
        public float normalizedTime { get { return length > 0 ? time / length : 1f; } set { time = value * length; } }
        /// <summary>
        /// Has no effect here; in Unity it limits the state to animating that transform and, with
        /// recursive, its children.
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive = true) { }
    }

    public class Animation : Behaviour, IEnumerable, Engine.ITicked
    {
        /// <summary>The clips; shared by the copies of an object, as clip assets are in Unity.</summary>
        [SerializeField] AnimationClip[] mClips = new AnimationClip[0];
        public bool playAutomatically = true;
        public WrapMode wrapMode = WrapMode.Default;
        [SerializeField] string defaultClip = "";
        List<AnimationState> states;
        readonly List<string> queued = new List<string>();
        bool autoPlayed;

        /// <summary>Inspector list of the clips: "Name:length, Name, ...".</summary>
        string clips
        {
            set
            {
                List<AnimationClip> list = new List<AnimationClip>();
                foreach (string part in value.Split(','))
                {
                    string s = part.Trim();
                    if (s.Length == 0) continue;
                    string[] kv = s.Split(':');
                    AnimationClip c = new AnimationClip { name = kv[0].Trim() };
                    if (kv.Length > 1) c.length = float.Parse(kv[1], CultureInfo.InvariantCulture);
                    list.Add(c);
                }
                mClips = list.ToArray();
                states = null;
            }
        }

        List<AnimationState> States
        {
            get
            {
                if (states != null) return states;
                states = new List<AnimationState>();
                foreach (AnimationClip c in mClips) states.Add(new AnimationState { owner = this, clip = c });
                return states;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in States) if (s.name == name) return s;
                return null;
            }
        }

        public AnimationClip clip
        {
            get { return GetClip(defaultClip) ?? (States.Count > 0 ? States[0].clip : null); }
            set { if (value != null) { if (this[value.name] == null) AddClip(value, value.name); defaultClip = value.name; } }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : s.clip;
        }

        public void AddClip(AnimationClip c, string name)
        {
            if (this[name] != null) return;
            AnimationClip use = c.name == name ? c : new AnimationClip { name = name, length = c.length, wrapMode = c.wrapMode };
            States.Add(new AnimationState { owner = this, clip = use });
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States) if (s.enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        public bool Play(PlayMode mode = PlayMode.StopSameLayer) { AnimationClip c = clip; return c != null && Play(c.name, mode); }
        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState o in States)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; }
            s.enabled = true;
            // Rewinds even a state that is already playing; Unity's Play stops the others but does
            // not rewind an animation already playing.
            s.time = 0;
            autoPlayed = true;
            return true;
        }

        /// <summary>
        /// Both CrossFade forms switch at once and ignore fadeLength; Unity blends the state in
        /// over that time.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public AnimationState CrossFadeQueued(string name, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers) { return PlayQueued(name, queue); }
        public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers)
        {
            // Returns the named state itself; Unity's PlayQueued makes and returns a copy of the
            // state for the queued play.
            if (queue == QueueMode.PlayNow || !isPlaying) { Play(name); return this[name]; }
            queued.Add(name);
            return this[name];
        }

        public void Stop()
        {
            foreach (AnimationState s in States) { s.enabled = false; s.time = 0; }
            queued.Clear();
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) { s.enabled = false; s.time = 0; }
        }

        public void Sample() { }

        public IEnumerator GetEnumerator() { return States.GetEnumerator(); }

        void Engine.ITicked.Tick()
        {
            if (!enabled) return;
            if (!autoPlayed)
            {
                autoPlayed = true;
                if (playAutomatically && clip != null) Play(clip.name);
            }
            foreach (AnimationState s in States.ToArray())
            {
                if (!s.enabled) continue;
                float before = s.time;
                s.time += Time.deltaTime * s.speed;
                foreach (AnimationEvent e in s.clip.events.ToArray())
                    if (e.time > before && e.time <= s.time || e.time == 0 && before == 0 && s.time > 0)
                        Fire(e);
                if (s.time < s.length || s.length <= 0 && s.time == before) continue;
                switch (s.wrapMode)
                {
                    case WrapMode.Loop:
                    // PingPong is handled like Loop, jumping back to the start; Unity plays a
                    // PingPong clip forward and then backward.
                    case WrapMode.PingPong:
                        s.time -= s.length;
                        break;
                    case WrapMode.ClampForever:
                        s.time = s.length;
                        break;
                    default:
                        s.enabled = false;
                        s.time = 0;
                        if (queued.Count > 0)
                        {
                            string next = queued[0];
                            queued.RemoveAt(0);
                            Play(next);
                        }
                        break;
                }
            }
        }

        void Fire(AnimationEvent e)
        {
            object arg = e.objectReferenceParameter != null ? e.objectReferenceParameter : null;
            // DontRequireReceiver keeps a missing handler silent; Unity logs an error when an
            // animation event has no receiver.
            gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name]
        {
            get { return overrides.TryGetValue(name, out AnimationClip c) ? c : null; }
            set { overrides[name] = value; }
        }
    }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public struct AnimatorTransitionInfo
    {
        public int userNameHash { get; internal set; }
    }

    public class Animator : Behaviour, Engine.ITicked
    {
        class State
        {
            public string name;
            public int param;     // 0: always qualifies
            public float length = 1f;
        }

        /// <summary>Inspector list of the states, first match wins: "Name=boolParam:length, Name, ...".</summary>
        [SerializeField] string states = "";
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly HashSet<int> triggers = new HashSet<int>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        List<State> list;
        State current;
        float stateTime;

        /// <summary>
        /// 32-bit FNV-1a, not Unity's hash, so ids from a real Unity build will not match ids made
        /// here.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            return (int)h;
        }

        List<State> States
        {
            get
            {
                if (list != null) return list;
                list = new List<State>();
                foreach (string part in states.Split(','))
                {
                    string s = part.Trim();
                    if (s.Length == 0) continue;
                    State st = new State();
                    int colon = s.IndexOf(':');
                    if (colon >= 0)
                    {
                        st.length = float.Parse(s.Substring(colon + 1), CultureInfo.InvariantCulture);
                        s = s.Substring(0, colon);
                    }
                    int eq = s.IndexOf('=');
                    st.name = (eq >= 0 ? s.Substring(0, eq) : s).Trim();
                    if (eq >= 0) st.param = StringToHash(s.Substring(eq + 1).Trim());
                    list.Add(st);
                }
                return list;
            }
        }

        bool IsSet(int param)
        {
            if (param == 0) return true;
            if (!parameters.TryGetValue(param, out object v)) return false;
            return v is bool b ? b : v is int i ? i != 0 : v is float f && f != 0f;
        }

        State Evaluate()
        {
            foreach (State s in States) if (IsSet(s.param)) return s;
            return null;
        }

        public void SetBool(int id, bool v) { parameters[id] = v; triggers.Remove(id); }
        public void SetFloat(int id, float v) { parameters[id] = v; }
        public void SetFloat(string name, float v) { SetFloat(StringToHash(name), v); }
        public float GetFloat(int id) { return parameters.TryGetValue(id, out object v) && v is float f ? f : 0f; }
        public void SetInteger(int id, int v) { parameters[id] = v; }
        public void SetTrigger(int id) { parameters[id] = true; triggers.Add(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { if (triggers.Remove(id)) parameters[id] = false; }
        /// <summary>
        /// Only stored; nothing here reads layer weights, while Unity blends each layer by its
        /// weight.
        /// </summary>
        public void SetLayerWeight(int layer, float w) { layerWeights[layer] = w; }
        public bool IsInTransition(int layer) { return false; }
        /// <summary>State changes are instant here, so there is never a transition.</summary>
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer) { return new AnimatorTransitionInfo(); }

        /// <summary>
        /// The layer argument is ignored: every layer reports the one state list.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            Refresh();
            if (current == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                nameHash = StringToHash("Base Layer." + current.name),
                length = current.length,
                normalizedTime = current.length > 0 ? stateTime / current.length : 1f
            };
        }

        void Refresh()
        {
            State s = Evaluate();
            if (s != current) { current = s; stateTime = 0; }
        }

        void Engine.ITicked.Tick()
        {
            if (!enabled) return;
            Refresh();
            if (current == null) return;
            stateTime += Time.deltaTime * speed;
            // Unity clears a trigger when a transition consumes it; here it stays set until its
            // state has run for its length.
            if (stateTime >= current.length && triggers.Contains(current.param))
            {
                // A trigger is used up once its state has played through.
                ResetTrigger(current.param);
                Refresh();
            }
        }
    }
}
