// Stand-in for Unity's Animator, StateMachineBehaviour and legacy Animation: they keep the parameters set and the states played; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController() { }
    }

    public class Animator : Behaviour
    {
        // Bools and triggers share one table: Unity's GetBool on a trigger tells whether it is set. No state machine consumes them here.
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal List<string> triggersSet = new List<string>();
        internal string currentState;
        internal int currentLayer;
        internal float currentNormalizedTime;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) { bools[name] = true; triggersSet.Add(name); }
        public void SetFloat(string name, float value) => floats[name] = value;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            currentState = stateName;
            currentLayer = layer < 0 ? 0 : layer;
            currentNormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public void Stop() { } // obsolete in Unity; nothing plays here

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentState, currentNormalizedTime);
    }

    public struct AnimatorStateInfo
    {
        internal readonly string name;
        internal readonly float normalizedTime;
        internal AnimatorStateInfo(string name, float normalizedTime) { this.name = name; this.normalizedTime = normalizedTime; }

        // States play forward at their authored speed; the stand-in has no reversed states.
        public float speed => 1f;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Legacy animation component.
    public class Animation : Behaviour
    {
        internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        internal string playing; // "" for the default clip, null when stopped

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        public bool Play() { playing = ""; return true; }
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() => playing = null;
    }

    public sealed class AnimationState
    {
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length => 1f; // placeholder clip length in seconds
    }
}
