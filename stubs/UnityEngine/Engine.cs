// Stand-in for the Unity engine: the host side (Engine: scene, frame loop, script messages) and
// Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 0.02f;
        public static bool QuitRequested;
        // When true a script's exception escapes Step (tests); otherwise it is logged, as Unity does.
        public static bool ThrowOnScriptException;
        public static bool Loaded { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Register(Component c) => components.Add(c);

        // ---- Host API ----
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            pendingKeys.Clear();
            Input.keys.Clear();
            Scheduler.Clear();
            Physics.Clear();
            Time.Clear();
            Loaded = false;
            QuitRequested = false;
            Application.Clear();
            AudioListener.pause = false;
            AudioListener.volume = 1f;
            Audio.AudioMixerSnapshot.Current = null;
            Random.InitState(0);
            PlayerPrefs.Reload();
        }

        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name);
            go.isPrefabRoot = true;
            return go;
        }

        public static void LoadScene()
        {
            if (Loaded) return;
            Loaded = true;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.IsPrefab) Refresh(go);
            RunStarts();
        }

        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        public static void Run(int frames)
        {
            bool quit = QuitRequested;
            for (int i = 0; i < frames && (quit || !QuitRequested); i++) Step();
        }

        public static void RunSeconds(float seconds) => Run((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        public static void Broadcast(string message, params object[] args)
        {
            int n = components.Count;
            for (int i = 0; i < n; i++)
                if (components[i] is MonoBehaviour mb && mb.onEnableCalled && !mb.destroyed) Call(mb, message, args ?? Array.Empty<object>());
        }

        // One frame: Starts, the fixed step (FixedUpdate, physics, WaitForFixedUpdate), Update,
        // coroutines, Invoke, audio, LateUpdate, WaitForEndOfFrame.
        public static void Step()
        {
            if (!Loaded) LoadScene();
            try
            {
                Input.keys.Clear();
                Input.keys.UnionWith(pendingKeys);
                pendingKeys.Clear();
                Time.BeginFrame(FrameTime);
                RunStarts();
                // One fixed step a frame, also while timeScale is 0 (the scripts' pause-time loops
                // wait on WaitForFixedUpdate); bodies move by the scaled deltaTime.
                CallAll("FixedUpdate");
                Physics.Simulate(Time.deltaTime);
                Scheduler.ResumeFixed();
                RunStarts();
                CallAll("Update");
                Scheduler.ResumeAfterUpdate();
                Scheduler.RunInvokes();
                int n = components.Count;
                for (int i = 0; i < n; i++) { Component c = components[i]; if (c.engineLive && !c.destroyed) c.EngineFrame(); }
                CallAll("LateUpdate");
                Scheduler.ResumeEndOfFrame();
            }
            finally
            {
                Input.keys.Clear();
                Scheduler.Compact();
            }
        }

        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                for (int i = 0; i < components.Count; i++)
                    if (components[i] is MonoBehaviour mb && !mb.startCalled && mb.onEnableCalled && !mb.destroyed)
                    {
                        mb.startCalled = again = true;
                        Call(mb, "Start", Array.Empty<object>());
                    }
            }
        }

        static void CallAll(string message)
        {
            int n = components.Count;
            for (int i = 0; i < n; i++)
                if (components[i] is MonoBehaviour mb && mb.startCalled && mb.onEnableCalled && !mb.destroyed)
                    Call(mb, message, Array.Empty<object>());
        }

        // ---- Lifecycle: brings every component of go and its children to the state its
        // activity asks (Awake once, OnEnable / OnDisable, engine hooks, coroutines stop). ----
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) RefreshComponent(c);
            foreach (Transform child in go.transform) Refresh(child.gameObject);
        }

        static bool IsLive(GameObject go) => Loaded && !go.destroyed && go.activeInHierarchy && !go.IsPrefab;

        internal static void RefreshComponent(Component c)
        {
            if (c.destroyed) return;
            GameObject go = c.gameObject;
            if (c is MonoBehaviour mb)
            {
                if (!mb.awakeCalled && IsLive(go)) { mb.awakeCalled = true; Call(mb, "Awake", Array.Empty<object>()); }
                bool want = mb.awakeCalled && !mb.destroyed && mb.enabled && IsLive(go);
                if (want && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable", Array.Empty<object>()); }
                else if (!want && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable", Array.Empty<object>()); }
                if (!IsLive(go)) Scheduler.Stop(mb, co => true);
            }
            else
            {
                bool want = c.WantsLive && IsLive(go);
                if (want && !c.engineLive) { c.engineLive = true; c.EngineEnable(); }
                else if (!want && c.engineLive) { c.engineLive = false; c.EngineDisable(); }
            }
        }

        // ---- Queries ----
        internal static List<GameObject> SceneObjects(bool includeInactive)
            => objects.FindAll(go => !go.destroyed && !go.IsPrefab && (includeInactive || go.activeInHierarchy));

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)))
                result.AddRange(SceneObjects(includeInactive));
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c) && !c.gameObject.IsPrefab && (includeInactive || c.gameObject.activeInHierarchy))
                    result.Add(c);
            return result;
        }

        // ---- Script messages: found by name on the most derived class that declares them ----
        static readonly Dictionary<(Type, string), MethodInfo[]> candidates = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> noArgs = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo[] Candidates(Type type, string name)
        {
            if (candidates.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
            return candidates[(type, name)] = list.ToArray();
        }

        // 0 = parameters match the arguments, 1 = no parameters (arguments ignored),
        // 2 = one parameter and no argument (default passed), -1 = no match.
        static int Score(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == args.Length)
            {
                for (int i = 0; i < ps.Length; i++)
                {
                    Type pt = ps[i].ParameterType;
                    if (args[i] == null ? pt.IsValueType && Nullable.GetUnderlyingType(pt) == null : !pt.IsInstanceOfType(args[i])) goto other;
                }
                return 0;
            }
            other:
            if (ps.Length == 0) return 1;
            if (args.Length == 0 && ps.Length == 1) return 2;
            return -1;
        }

        internal static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            if (args.Length == 0 && noArgs.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo best = null;
            int bestScore = int.MaxValue;
            Type level = null;
            foreach (MethodInfo m in Candidates(type, name))
            {
                if (best != null && m.DeclaringType != level) break;
                int s = Score(m, args);
                if (s >= 0 && s < bestScore) { best = m; bestScore = s; level = m.DeclaringType; }
            }
            if (args.Length == 0) noArgs[(type, name)] = best;
            return best;
        }

        internal static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            int n = m.GetParameters().Length;
            object[] callArgs = n == 0 ? null : n == args.Length ? args
                : new[] { m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null };
            try { return m.Invoke(target, callArgs); }
            catch (TargetInvocationException e) { ScriptException(e.InnerException ?? e); return null; }
        }

        internal static void ScriptException(Exception e)
        {
            if (ThrowOnScriptException) ExceptionDispatchInfo.Capture(e).Throw();
            Debug.LogException(e);
        }

        // Calls the message on the behaviour; a method returning IEnumerator starts as a coroutine.
        internal static bool Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args);
            if (m == null) return false;
            if (Invoke(mb, m, args) is IEnumerator routine && !mb.destroyed && mb.gameObject.activeInHierarchy)
                Scheduler.Start(mb, routine, null);
            return true;
        }

        // To every script on the object (SendMessage reaches disabled scripts too, as Unity).
        internal static bool SendToObject(GameObject go, string name, object[] args, bool enabledOnly)
        {
            if (go.destroyed || !go.activeInHierarchy || go.IsPrefab) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && (!enabledOnly || mb.enabled))
                    received |= Call(mb, name, args);
            return received;
        }
    }

    public static class Time
    {
        internal static double now;
        static float dt, udt, scale = 1f;

        public static float time => (float)now;
        public static float deltaTime => dt;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        public static float unscaledDeltaTime => udt;
        public static int frameCount { get; private set; }

        // Exact decimal value of a float setting (0.02f counts as 0.02), so that sums stay round.
        static double D(float f) => (double)(decimal)f;

        internal static void Clear()
        {
            now = 0;
            dt = udt = 0f;
            scale = 1f;
            frameCount = 0;
        }

        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            udt = frameTime;
            dt = frameTime * scale;
            now += D(frameTime) * D(scale);
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        // A key pressed by the host is down, held and released during the next frame.
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keys.Contains(key);
    }

    public enum KeyCode
    {
        Escape = 27, RightArrow = 275, LeftArrow = 276,
    }
}
