// Stand-in for the Unity player loop: object registry, lifecycle messages, the frame loop, coroutines, Invoke and deferred Destroy.
// Engine.Step(frames) is the one stand-in-only call that drives it; each frame advances Time by a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 0.02f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static bool CreatingAssets;
        internal static Action EndOfFrame;
        internal static Action BeforeUpdate;

        class InvokeEntry { public MonoBehaviour target; public string method; public float at, repeat; }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed).ToList();

        /// <summary>Advances the game by the given number of frames.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            Time.Advance(FrameStep);
            RunStarts();
            // Unity may run FixedUpdate and physics several times or not at all in a frame, as
            // time builds up; here they run exactly once per frame while timeScale is above zero.
            if (Time.timeScale > 0f)
            {
                ForEachActive("FixedUpdate");
                Physics.Simulate(Time.deltaTime);
                ResumeCoroutines(Phase.Fixed);
            }
            RunStarts();
            BeforeUpdate?.Invoke();
            ForEachActive("Update");
            RunInvokes();
            ResumeCoroutines(Phase.Update);
            ClipPlayback.Tick(Time.deltaTime);
            ForEachActive("LateUpdate");
            // End-of-frame waits resume here, after LateUpdate and before delayed destroys, with
            // nothing rendered, while Unity resumes them after the frame is drawn.
            ResumeCoroutines(Phase.EndOfFrame);
            ProcessDestroys();
            EndOfFrame?.Invoke();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && b.awoken && !b.destroyed && b.enabledValue && b.go.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
        }

        static void ForEachActive(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.enabledValue && b.go.activeInHierarchy) Call(b, message);
        }

        // ---- messages ----
        static MethodInfo Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            return methodCache[(type, name)] = m;
        }

        internal static object Call(object target, string name, object arg = null, bool runCoroutine = true)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            if (runCoroutine && result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            return result;
        }

        internal static bool HasMethod(object target, string name) => Find(target.GetType(), name) != null;

        /// <summary>Calls a method named in an asset's data on the object's scripts that have it: all of them for an animation event;
        /// the first for a UnityEvent's persistent call, else the GameObject's own (SetActive). The argument is of the parameter's type.</summary>
        internal static void CallNamed(GameObject go, string method, float f, int i, string s, bool b, object data, bool allScripts)
        {
            var receivers = go.components.Where(c => c is MonoBehaviour mb && !mb.destroyed && HasMethod(c, method)).Cast<object>().ToList();
            if (receivers.Count == 0 && !allScripts && HasMethod(go, method)) receivers.Add(go);
            if (receivers.Count == 0) Debug.LogError("'" + method + "' has no receiver on " + go.name + "!");
            foreach (object r in allScripts ? receivers : receivers.Take(1))
            {
                Type p = Find(r.GetType(), method).GetParameters().FirstOrDefault()?.ParameterType;
                object arg = p == null ? null : p == typeof(float) ? f : p == typeof(int) ? i : p == typeof(string) ? s : p == typeof(bool) ? b
                    : p.IsInstanceOfType(data) ? data : null;
                Call(r, method, arg);
            }
        }

        /// <summary>Calls a message on every MonoBehaviour of the object that declares it, enabled or not, as Unity does for physics messages and SendMessage.</summary>
        internal static bool SendToScripts(GameObject go, string message, object arg)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && HasMethod(b, message)) { received = true; Call(b, message, arg); }
            return received;
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b) || c.go.isAsset) return;
            Track(b);
            if (c.go.activeInHierarchy) Wake(b);
        }

        static void Track(MonoBehaviour b)
        {
            if (b.tracked) return;
            b.tracked = true;
            behaviours.Add(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabledValue && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnEnable");
        }

        /// <summary>Activates a scene's objects as Unity loads a scene: all of them become active, then each wakes in turn
        /// (stand-in only: the start loads its scenes so).</summary>
        public static void ActivateScene(params GameObject[] objects)
        {
            var waking = objects.Where(go => !go.activeInHierarchy).ToList();
            foreach (GameObject go in waking) go.activeSelfValue = true;
            foreach (GameObject go in waking) if (go.activeInHierarchy) ActivationChanged(go, true);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset) return;
            foreach (Component c in go.components.ToArray())
            {
                if (nowActive && c is IClipHost && !c.destroyed) ClipPlayback.Enter((Behaviour)c);
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                if (nowActive) { Track(b); Wake(b); }
                else
                {
                    if (b.awoken && b.enabledValue) Call(b, "OnDisable");
                    StopCoroutines(b, co => true);
                }
                if (nowActive != go.activeInHierarchy) return;
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue) ActivationChanged(child.gameObject, nowActive);
        }

        internal static void ScheduleDestroy(Object obj, float at) => pendingDestroys.Add(new KeyValuePair<Object, float>(obj, at));

        static void ProcessDestroys()
        {
            var due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due) pendingDestroys.Remove(p);
            foreach (var p in due) if (p.Key != null) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                go.transform.SetParentRaw(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform)) { DestroyComponent(c, c.go.activeInHierarchy); c.go.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour b)
            {
                if (active && b.awoken && b.enabledValue) Call(b, "OnDisable");
                if (b.awoken) Call(b, "OnDestroy");
                StopCoroutines(b, co => true);
                CancelInvokes(b, null);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        /// <summary>Ends every object of the scene but those kept with DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
            pendingDestroys.RemoveAll(p => p.Key == null);
        }

        internal static void OnApplicationQuit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (!b.destroyed) Call(b, "OnApplicationQuit");
        }

        // ---- coroutines ----
        internal enum Phase { Update, Fixed, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            // Unity logs the same error but returns null; this stub returns a Coroutine already
            // marked done.
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && match(c)).ToList()) { co.done = true; coroutines.Remove(co); }
        }

        static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.Ready(phase)) Advance(co);
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
                    continue;
                }
                object y = top.Current;
                co.Wait(y);
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                return;
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat) =>
            invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + delay, repeat = repeat });

        internal static void CancelInvokes(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            invokes.Any(i => i.target == (object)target && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.target == null) { invokes.Remove(i); continue; }
                if (i.at > Time.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                Call(i.target, i.method);
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Advances by the fixed step with each frame, not with the wall clock as in Unity, so a
        /// realtime wait of 1 second takes 50 frames (1 / 0.02).
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Settable, but the frame loop steps physics by deltaTime, once a frame, whatever this is
        /// set to.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Engine.FrameStep;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            realtimeSinceStartup += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }
}
