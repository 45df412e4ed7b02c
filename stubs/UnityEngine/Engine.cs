// Stand-in for the Unity engine: the host side (Engine: scene, frame loop, script messages) and
// Time and Input.
using System;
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
                if (go.transform.parent == null && !go.IsPrefab) Refresh(go);
            RunStarts();
        }

        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        public static void Run(int frames)
        {
            bool quit = QuitRequested;
            for (int i = 0; i < frames && (quit || !QuitRequested); i++) Step();
        }

        public static void RunSeconds(float seconds) => Run((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        public static void Broadcast(string message, params object[] args) => CallAll(message, args ?? Array.Empty<object>(), false);

        // One frame: Starts, the fixed step (FixedUpdate, physics, WaitForFixedUpdate), Update,
        // coroutines, Invoke, audio, LateUpdate.
        public static void Step()
        {
            if (!Loaded) LoadScene();
            try
            {
                Input.keys.UnionWith(pendingKeys);
                pendingKeys.Clear();
                Time.BeginFrame(FrameTime);
                RunStarts();
                // One fixed step a frame, also while timeScale is 0 (the scripts' pause-time loops
                // wait on WaitForFixedUpdate); bodies move by the scaled deltaTime.
                CallAll("FixedUpdate", Array.Empty<object>(), true);
                Physics.Simulate(Time.deltaTime);
                Scheduler.ResumeFixed();
                RunStarts();
                CallAll("Update", Array.Empty<object>(), true);
                Scheduler.ResumeAfterUpdate();
                Scheduler.RunInvokes();
                int n = components.Count;
                for (int i = 0; i < n; i++) { Component c = components[i]; if (c.engineLive) c.EngineFrame(); }
                CallAll("LateUpdate", Array.Empty<object>(), true);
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
                    if (components[i] is MonoBehaviour mb && !mb.startCalled && mb.engineLive)
                    {
                        mb.startCalled = again = true;
                        Call(mb, "Start");
                    }
            }
        }

        // To every enabled script in the scene; the frame's messages only to those started.
        static void CallAll(string message, object[] args, bool startedOnly)
        {
            int n = components.Count;
            for (int i = 0; i < n; i++)
                if (components[i] is MonoBehaviour mb && mb.engineLive && (mb.startCalled || !startedOnly))
                    Call(mb, message, args);
        }

        // ---- Lifecycle: brings every component of go and its children to the state its
        // activity asks (Awake once, OnEnable / OnDisable, engine hooks, coroutines stop). ----
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) RefreshComponent(c);
            foreach (Transform child in go.transform) Refresh(child.gameObject);
        }

        // In the scene: active with its parents (so not destroyed) and not part of a prefab.
        internal static bool InScene(GameObject go) => go.activeInHierarchy && !go.IsPrefab;

        static bool IsLive(GameObject go) => Loaded && InScene(go);

        // A script gets Awake first, then OnEnable / OnDisable through EngineEnable / EngineDisable.
        internal static void RefreshComponent(Component c)
        {
            if (c.destroyed) return;
            GameObject go = c.gameObject;
            var mb = c as MonoBehaviour;
            if (mb != null && !mb.awakeCalled && IsLive(go)) { mb.awakeCalled = true; Call(mb, "Awake"); }
            bool live = IsLive(go), want = c.WantsLive && live;
            if (want && !c.engineLive) { c.engineLive = true; c.EngineEnable(); }
            else if (!want && c.engineLive) { c.engineLive = false; c.EngineDisable(); }
            if (mb != null && !live) Scheduler.Stop(mb, co => true);
        }

        // ---- Queries ----
        internal static List<GameObject> SceneObjects(bool includeInactive)
            => objects.FindAll(go => includeInactive ? !go.IsPrefab : InScene(go));

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)))
                result.AddRange(SceneObjects(includeInactive));
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && (includeInactive ? !c.gameObject.IsPrefab : InScene(c.gameObject)))
                    result.Add(c);
            return result;
        }

        // ---- Script messages: the first method of the name whose parameters take the arguments,
        // the most derived class first ----
        static readonly Dictionary<(Type, string), (MethodInfo method, Type[] parameters)[]> candidates
            = new Dictionary<(Type, string), (MethodInfo, Type[])[]>();

        static (MethodInfo method, Type[] parameters)[] Candidates(Type type, string name)
        {
            if (candidates.TryGetValue((type, name), out var found)) return found;
            var list = new List<(MethodInfo, Type[])>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition) list.Add((m, Array.ConvertAll(m.GetParameters(), p => p.ParameterType)));
            return candidates[(type, name)] = list.ToArray();
        }

        static bool Takes(Type[] parameters, object[] args)
        {
            if (parameters.Length != args.Length) return false;
            for (int i = 0; i < args.Length; i++)
                if (!parameters[i].IsInstanceOfType(args[i])) return false;
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            foreach (var (m, parameters) in Candidates(type, name))
                if (Takes(parameters, args)) return m;
            return null;
        }

        internal static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { ScriptException(e.InnerException ?? e); return null; }
        }

        internal static void ScriptException(Exception e)
        {
            if (ThrowOnScriptException) ExceptionDispatchInfo.Capture(e).Throw();
            Debug.LogException(e);
        }

        // Calls the message on the behaviour (the scripts' messages return nothing).
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args);
            if (m == null) return false;
            Invoke(mb, m, args);
            return true;
        }

        // To every script on the object (SendMessage reaches disabled scripts too, as Unity).
        internal static bool SendToObject(GameObject go, string name, object[] args)
        {
            if (!InScene(go)) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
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
