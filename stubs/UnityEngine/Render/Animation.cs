// Stand-in for Unity's Animator, StateMachineBehaviour, legacy Animation and AnimationEvent: they keep the parameters set and the states
// played; nothing is animated. Clips listed in a prefab's data (`clips`: the state, trigger or bool that starts each, its length, whether
// it loops, the state that follows, its events) play on frames and send their events to the GameObject, as Unity's clips do; an
// Animator's clip that ends with none after it goes on to the clip of a bool still set; a clip listed as "!" and a bool's name plays
// when that bool is set false after true.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController() { }
    }

    /// <summary>Unity's animation event: the function a clip calls at a time, with its parameters.</summary>
    [Serializable]
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public float floatParameter;
        public int intParameter;
        public string stringParameter;
    }

    /// <summary>Stand-in only: a clip as a prefab's data lists it, by the state, trigger or bool that starts it.</summary>
    [Serializable]
    public sealed class AnimationClipData
    {
        public string state;
        public float length = 1f;
        public bool loop;
        public string next;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // What an Animator or Animation shares: its listed clips and the one playing.
    internal interface IClipHost
    {
        AnimationClipData[] Clips { get; }
        string EntryState { get; }
        ClipCursor Cursor { get; set; }
        float Speed { get; }
    }

    internal sealed class ClipCursor
    {
        public AnimationClipData clip;
        public float time;
    }

    // Plays the listed clips each frame, after Update, and sends their events to the scripts of the clip's object.
    internal static class ClipPlayback
    {
        static readonly List<Behaviour> hosts = new List<Behaviour>();

        internal static bool Start(Behaviour b, string state)
        {
            var host = (IClipHost)b;
            AnimationClipData clip = state == null ? null : host.Clips?.FirstOrDefault(c => c.state == state);
            if (clip == null) return false;
            host.Cursor = new ClipCursor { clip = clip };
            if (!hosts.Contains(b)) hosts.Add(b);
            return true;
        }

        internal static void Stop(Behaviour b, string state)
        {
            var host = (IClipHost)b;
            if (host.Cursor != null && (state == null || host.Cursor.clip.state == state)) host.Cursor = null;
        }

        // On activation the controller starts over at its entry state, as Unity's does
        internal static void Enter(Behaviour b)
        {
            if (!Start(b, ((IClipHost)b).EntryState)) ((IClipHost)b).Cursor = null;
        }

        internal static void Tick(float deltaTime)
        {
            hosts.RemoveAll(h => h.destroyed || ((IClipHost)h).Cursor == null);
            foreach (Behaviour b in hosts.ToArray())
            {
                var host = (IClipHost)b;
                if (!b.isActiveAndEnabled || host.Cursor == null) continue;
                ClipCursor cursor = host.Cursor;
                AnimationClipData clip = cursor.clip;
                float from = cursor.time, to = from + deltaTime * host.Speed;
                cursor.time = to;
                // an event at or past the clip's end fires as it ends
                foreach (AnimationEvent e in clip.events.Where(e => Math.Min(e.time, clip.length * 0.999f) is float at && at >= from && at < to).ToList())
                {
                    if (host.Cursor != cursor || !b.isActiveAndEnabled) break;
                    Engine.CallNamed(b.gameObject, e.functionName, e.floatParameter, e.intParameter, e.stringParameter, false, e, true);
                }
                if (host.Cursor != cursor || to < clip.length) continue;
                if (clip.loop) cursor.time = to - clip.length;
                else if (!Start(b, clip.next) && !(b is Animator a && a.StartHeldBool(clip.state))) host.Cursor = null;
            }
        }
    }

    public class Animator : Behaviour, IClipHost
    {
        // Bools and triggers share one table: Unity's GetBool on a trigger tells whether it is set. No state machine consumes them here.
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal List<string> triggersSet = new List<string>();
        internal string currentState;
        internal int currentLayer;
        internal float currentNormalizedTime;
        // Stand-in only: the controller's clips, and the state it enters when its object is enabled
        public AnimationClipData[] clips = new AnimationClipData[0];
        public string entryState;
        internal ClipCursor cursor;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        AnimationClipData[] IClipHost.Clips => clips;
        string IClipHost.EntryState => entryState;
        ClipCursor IClipHost.Cursor { get => cursor; set => cursor = value; }
        float IClipHost.Speed => speed;

        // A bool set false after true starts the clip listed as "!" and its name, as a transition on the bool's going false would
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            bools[name] = value;
            if (value) ClipPlayback.Start(this, name);
            else { ClipPlayback.Stop(this, name); if (was) ClipPlayback.Start(this, "!" + name); }
        }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) { bools[name] = true; triggersSet.Add(name); ClipPlayback.Start(this, name); }

        // When a clip ends with no clip after it, the controller goes on to the clip of another bool still set, as a transition on it would
        internal bool StartHeldBool(string ended) =>
            ClipPlayback.Start(this, clips.FirstOrDefault(c => c.state != ended && GetBool(c.state) && !triggersSet.Contains(c.state))?.state);
        public void SetFloat(string name, float value) => floats[name] = value;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            currentState = stateName;
            currentLayer = layer < 0 ? 0 : layer;
            currentNormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            ClipPlayback.Start(this, stateName);
        }

        public void Stop() { } // obsolete in Unity; nothing plays here

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            cursor != null ? new AnimatorStateInfo(cursor.clip.state, cursor.time / cursor.clip.length) : new AnimatorStateInfo(currentState, currentNormalizedTime);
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

    // Legacy animation component; entryState is the clip it plays automatically when enabled.
    public class Animation : Behaviour, IClipHost
    {
        internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        internal string playing; // "" for the default clip, null when stopped
        public AnimationClipData[] clips = new AnimationClipData[0];
        public string entryState;
        internal ClipCursor cursor;

        AnimationClipData[] IClipHost.Clips => clips;
        string IClipHost.EntryState => entryState;
        ClipCursor IClipHost.Cursor { get => cursor; set => cursor = value; }
        float IClipHost.Speed => 1f;

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s))
                    states[name] = s = new AnimationState { lengthValue = clips.FirstOrDefault(c => c.state == name)?.length ?? 1f };
                return s;
            }
        }

        public bool Play() { playing = ""; ClipPlayback.Start(this, entryState ?? clips.FirstOrDefault()?.state); return true; }
        public bool Play(string animation) { playing = animation; ClipPlayback.Start(this, animation); return true; }
        public void Stop() { playing = null; ClipPlayback.Stop(this, null); }
    }

    public sealed class AnimationState
    {
        internal float lengthValue = 1f;
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length => lengthValue; // the listed clip's length, or a placeholder second
    }
}
