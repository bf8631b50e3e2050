// Stand-in for the Unity player loop: the host (example, tests) drives frames, scenes, input and app events through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static bool s_Loading;
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static string s_PrefsPath;

        /// Seconds of unscaled time one Frame() simulates.
        public static float FrameStep { get; set; } = 1f / 60f;

        /// PlayerPrefs file (null: in memory only); setting it reads the file.
        public static string PrefsPath
        {
            get => s_PrefsPath;
            set { s_PrefsPath = value; PlayerPrefs.Load(); }
        }

        public static event Action<string> UrlOpened;
        public static event Action QuitRequested;
        public static event Action<int> SceneLoadRequested;

        /// Every exception a script's message or coroutine throws (after it is printed).
        public static event Action<Exception> ExceptionThrown;

        internal static void RaiseUrlOpened(string url) => UrlOpened?.Invoke(url);
        internal static void RaiseQuitRequested() => QuitRequested?.Invoke();
        internal static void RaiseSceneLoadRequested(int index) => SceneLoadRequested?.Invoke(index);

        /// Drops every object (scene and prefabs) and coroutine, sets time back to 0 and rereads PlayerPrefs.
        public static void Reset()
        {
            foreach (var go in s_GameObjects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
            Coroutines.s_All.Clear();
            s_Loading = false;
            Time.Reset();
            Input.Reset();
            DG.Tweening.DOTween.StandInReset();
            PlayerPrefs.Load();
        }

        public static void Seed(int seed) => Random.s_Rng = new System.Random(seed);

        /// Until EndScene, created objects and added components get no Awake/OnEnable (the host sets inspector values).
        public static void BeginScene() => s_Loading = true;

        /// Awake and OnEnable, object by object in creation order, for the active objects (Unity's scene load).
        public static void EndScene()
        {
            s_Loading = false;
            foreach (var go in s_GameObjects.ToArray())
                if (go.Running) ActivateSelf(go);
        }

        /// A prefab asset: it and its children get no messages; Instantiate makes live copies.
        public static GameObject CreatePrefab(string name) => new GameObject(name) { m_IsPrefab = true };

        /// Destroys every scene object (OnDisable/OnDestroy); prefabs stay.
        public static void UnloadScene()
        {
            foreach (var go in s_GameObjects.ToArray())
                if (go.transform.m_Parent == null && go.IsLive) DestroyNow(go);
        }

        /// Components of type T on live objects active in the hierarchy.
        internal static IEnumerable<T> ActiveComponents<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in s_GameObjects)
                if (go.IsLive && go.activeInHierarchy)
                    foreach (var c in go.m_Components)
                        if (c is T t && !c.m_Destroyed) list.Add(t);
            return list;
        }

        public static void SetMouse(Vector3 position, bool held) => Input.s_MouseQueue.Enqueue((position, held));
        public static void PressKey(KeyCode key) => Input.s_PendingKeys.Add(key);

        public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void SendApplicationFocus(bool focus) => Broadcast("OnApplicationFocus", focus);
        public static void SendApplicationQuit() => Broadcast("OnApplicationQuit", null);

        static void Broadcast(string method, object arg)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_On && !mb.m_Destroyed) Send(mb, method, arg, arg != null);
        }

        /// Runs frames for that many seconds of unscaled time.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// One frame: Start, fixed steps as due, Start, Update, coroutines, animators, tweens, LateUpdate, OnGUI, end of frame, destroys.
        public static void Frame()
        {
            Time.s_FrameCount++;
            Time.s_InFrame = true;
            Time.s_FrameDelta = FrameStep * Time.timeScale;
            Input.NextFrame();
            StartPhase();
            Time.s_FixedAccumulator += Time.s_FrameDelta;
            // No cap like Unity's maximumDeltaTime: with a large timeScale, every due fixed step
            // runs in this one frame.
            while (Time.fixedDeltaTime > 0f && Time.s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                Time.s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_InFixed = true;
                Call("FixedUpdate");
                try { Physics.StandInFixedUpdate(); } catch (Exception e) { LogException(e); }
                Coroutines.Run(Coroutine.Wait.Fixed);
                Time.s_InFixed = false;
            }
            StartPhase();
            Call("Update");
            Coroutines.Run(Coroutine.Wait.Frame);
            foreach (var a in ActiveComponents<Animator>()) a.StandInUpdate(Time.s_FrameDelta);
            try { DG.Tweening.DOTween.StandInUpdate(Time.s_FrameDelta, FrameStep); } catch (Exception e) { LogException(e); }
            Call("LateUpdate");
            // Once per frame here; Unity calls OnGUI several times per frame, once for each GUI
            // event.
            Call("OnGUI");
            Time.s_InEndOfFrame = true;
            Coroutines.Run(Coroutine.Wait.EndOfFrame);
            Time.s_InEndOfFrame = false;
            FlushDestroyQueue();
            Time.s_Time += Time.s_FrameDelta;
            Time.s_UnscaledTime += FrameStep;
            Time.s_InFrame = false;
        }

        static void StartPhase()
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_On && !mb.m_Started && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    Send(mb, "Start", null, false);
                }
        }

        static void Call(string method)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_On && mb.m_Started && !mb.m_Destroyed && Find(mb.GetType(), method).none != null)
                    Send(mb, method, null, false);
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), (MethodInfo none, MethodInfo one)> s_Methods = new Dictionary<(Type, string), (MethodInfo, MethodInfo)>();

        static (MethodInfo none, MethodInfo one) Find(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var found)) return found;
            MethodInfo none = null, one = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && none == null) none = m;
                    else if (n == 1 && one == null) one = m;
                }
            return s_Methods[(type, name)] = (none, one);
        }

        /// Calls a script's message by name (with arg when it takes one); a returned IEnumerator runs as a coroutine.
        internal static void Send(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            var (none, one) = Find(mb.GetType(), name);
            MethodInfo m = null;
            object[] args = null;
            if (one != null && (hasArg || none == null) && (arg == null ? !one.GetParameters()[0].ParameterType.IsValueType : one.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                m = one;
                args = new[] { arg };
            }
            else if (none != null) m = none;
            if (m == null) return;
            try
            {
                // Any message returning IEnumerator starts a coroutine here; Unity allows this for
                // Start but not for Awake, Update, LateUpdate or FixedUpdate.
                if (m.Invoke(mb, args) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e);
            ExceptionThrown?.Invoke(e);
        }

        // ---- activation ----

        /// The object became active in a running scene: Awake/OnEnable for it and its active children.
        internal static void ActivateTree(GameObject go)
        {
            if (!go.Running) return;
            ActivateSelf(go);
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.transform) ActivateTree(child.m_GameObject);
        }

        static void ActivateSelf(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!go.Running) return;
                if (!c.m_Destroyed) Activate(c);
            }
        }

        /// Awake if not yet awoken, then OnEnable when enabled; the component's object is running.
        internal static void Activate(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour mb) Send(mb, "Awake", null, false);
            }
            if (c is Behaviour b && b.enabled && !c.m_On && !c.m_Destroyed && c.m_GameObject.Running)
            {
                c.m_On = true;
                if (c is MonoBehaviour mb) Send(mb, "OnEnable", null, false);
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.m_On) return;
            b.m_On = false;
            if (b is MonoBehaviour mb) Send(mb, "OnDisable", null, false);
        }

        /// The object stopped being active: OnDisable through the tree; its coroutines stop.
        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is Behaviour b) Disable(b);
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (var child in go.transform.m_Children.ToArray()) DeactivateTree(child.m_GameObject);
        }

        /// Instantiate's new tree: Awake/OnEnable as for a new object.
        internal static void Created(GameObject root)
        {
            if (root.Running) ActivateTree(root);
        }

        // ---- destroying ----

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            // Outside Frame this destroys at once; inside, the queue is flushed only after
            // end-of-frame coroutines, while Unity destroys after the update loop and before
            // rendering.
            if (Time.s_InFrame) { if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj); }
            else DestroyNow(obj);
        }

        static void FlushDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.Running) DeactivateTree(go);
                DestroyTree(go);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is Behaviour b) Disable(b);
                if (c is MonoBehaviour mb)
                {
                    if (c.m_Awoken) Send(mb, "OnDestroy", null, false);
                    Coroutines.StopAll(mb);
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    if (c.m_Awoken) Send(mb, "OnDestroy", null, false);
                    Coroutines.StopAll(mb);
                }
            foreach (var child in go.transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }
    }
}
