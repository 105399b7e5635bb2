// Stand-in for the Unity engine: an animator with parameters and a flat set of states set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int shortNameHash => Animator.StringToHash(name);
    }

    /// <summary>
    /// Derives from Object here, not from ScriptableObject as in Unity, and has only these two of
    /// Unity's state callbacks.
    /// </summary>
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        /// <summary>Host-set: the state each trigger leads to.</summary>
        public Dictionary<string, string> Transitions = new Dictionary<string, string>();
        /// <summary>Host-set: clip length per state; a state with a length goes back to DefaultState after it, others stay.</summary>
        public Dictionary<string, float> ClipLengths = new Dictionary<string, float>();
        public string DefaultState = "Idle";
        /// <summary>Host-set: told of every change of state.</summary>
        public List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();

        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        string state;
        float enteredAt;

        public string CurrentState => state ?? DefaultState;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        /// <summary>Stays set until the next frame's update consumes it through Transitions (unmapped ones stay set).</summary>
        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void Play(string stateName) => Enter(stateName);

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            return (int)h;
        }

        static AnimatorStateInfo Info(string s) => new AnimatorStateInfo { name = s };

        /// <summary>
        /// layerIndex is ignored and one state stands for every layer, unlike Unity, where each
        /// layer has its own state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(CurrentState);

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            string s = CurrentState;
            // Always returns one clip, named after the state and made on first request, unlike
            // Unity, which gives an empty array for a state without clips.
            if (!clips.TryGetValue(s, out AnimationClip clip)) clips[s] = clip = new AnimationClip { name = s };
            return new[] { new AnimatorClipInfo { clip = clip } };
        }

        void Enter(string s)
        {
            if (state != null) foreach (var b in Behaviours.ToArray()) b.OnStateExit(this, Info(state), 0);
            state = s;
            enteredAt = Time.time;
            foreach (var b in Behaviours.ToArray()) b.OnStateEnter(this, Info(s), 0);
        }

        protected internal override void OnEngineFrame()
        {
            if (!enabled) return;
            if (state == null) Enter(DefaultState);
            string t = triggers.Find(Transitions.ContainsKey);
            if (t != null) { triggers.Remove(t); Enter(Transitions[t]); }
            else if (state != DefaultState && ClipLengths.TryGetValue(state, out float l) && Time.time - enteredAt >= l) Enter(DefaultState);
        }
    }
}
