// Stand-in for UnityEngine: the engine itself (frame loop, life-cycle messages, coroutines, Invoke, copies, destroys, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        enum Phase { None, Fixed, Frame, End }

        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double time;
            public float repeat;
            public bool cancelled;
        }

        const double Epsilon = 1e-4;
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Seconds of game time per frame (before Time.timeScale).
        public static float FrameTime = 1f / 60f;
        public static bool QuitRequested;
        // Raised once per frame before Update, with the frame's scaled delta time.
        public static event Action<float> OnFrame;
        // Raised by Reset, so other stand-ins can drop their state.
        public static event Action Resetting;
        // Exceptions thrown by scripts' messages, coroutines and invokes (logged and survived, as Unity does).
        public static readonly List<Exception> Errors = new List<Exception>();

        static string dataPath, resourcesPath;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
        static readonly List<(string name, AsyncOperation op, int frame)> sceneLoads = new List<(string, AsyncOperation, int)>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), (MethodInfo, Type)[]> methods = new Dictionary<(Type, string), (MethodInfo, Type)[]>();
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly List<GameObject> built = new List<GameObject>();
        static int building;
        static bool inFrame;
        static Phase phase;
        static double time, fixedTime, fixedAccumulator;
        static int fixedSteps;
        internal static Scene activeScene = new Scene("", -1);

        public static string DataPath
        {
            get
            {
                string path = dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "platformer-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; }
        }

        public static string ResourcesPath
        {
            get { return resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { resourcesPath = value; }
        }

        // One frame: Start, fixed steps (FixedUpdate, physics, WaitForFixedUpdate), Update, coroutines, Invoke, LateUpdate,
        // WaitForEndOfFrame, destroys, scene loads.
        public static void Step()
        {
            inFrame = true;
            Time.frameCount++;
            // Unity measures unscaledDeltaTime, unscaledTime and realtimeSinceStartup from the
            // real clock. Here each Step adds exactly FrameTime to all three, however much real
            // time has passed, so with the default of 1/60 they read 1/60, 2/60 and so on after
            // successive Steps.
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            float dt = FrameTime * Time.timeScale;
            time += dt;
            Time.time = (float)time;
            Time.deltaTime = dt;
            RunStarts();
            fixedAccumulator += dt;
            Time.inFixedStep = true;
            // Unity caps a frame's delta time at Time.maximumDeltaTime, which bounds how many
            // fixed steps one frame can run. This loop has no such cap. A large Time.timeScale or
            // FrameTime runs as many FixedUpdate and physics steps as the accumulator holds: for
            // example, 0.1 s of scaled time with a fixedDeltaTime of 0.02 gives five steps in one
            // Step.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator + Epsilon >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                fixedTime += Time.fixedDeltaTime;
                Time.fixedTime = (float)fixedTime;
                fixedSteps++;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                RunCoroutines(Phase.Fixed);
            }
            Time.inFixedStep = false;
            RunStarts();
            OnFrame?.Invoke(dt);
            Broadcast("Update");
            RunCoroutines(Phase.Frame);
            RunInvokes();
            Broadcast("LateUpdate");
            RunCoroutines(Phase.End);
            phase = Phase.None;
            RunDestroys();
            RunSceneLoads();
            Input.EndFrame();
            inFrame = false;
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!sceneNames.Contains(name))
            {
                sceneNames.Add(name);
            }
            scenes[name] = build;
        }

        // A prefab (GameObject) or other asset that Resources.Load returns for that path.
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject go && !go.coreAsset)
            {
                MakePrefab(go);
            }
            resources[path.Replace('\\', '/')] = asset;
        }

        // Builds objects as a scene load does: Awake and OnEnable run after build() has set them all up.
        public static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                GameObject[] list = built.Distinct().ToArray();
                built.Clear();
                foreach (GameObject go in list)
                {
                    Sync(go);
                }
            }
        }

        // A prefab: outside the scene, no life-cycle; children parented under it become part of it.
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, true);
        }

        public static void MakePrefab(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                g.coreAsset = true;
            }
            objects.RemoveAll(g => g.coreAsset);
            behaviours.RemoveAll(b => b.coreGameObject.coreAsset);
        }

        // Clears all objects, scenes, resources, time and input (for tests). Nothing gets messages.
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (GameObject go in objects)
            {
                go.coreDestroyed = true;
                foreach (Component c in go.coreComponents)
                {
                    c.coreDestroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            sceneLoads.Clear();
            sceneNames.Clear();
            scenes.Clear();
            resources.Clear();
            Resources.Unload();
            built.Clear();
            building = 0;
            inFrame = false;
            phase = Phase.None;
            time = fixedTime = fixedAccumulator = 0;
            fixedSteps = 0;
            activeScene = new Scene("", -1);
            QuitRequested = false;
            Errors.Clear();
            Time.Reset();
            Input.Reset();
            Screen.SetResolution(1280, 720, false);
            PlayerPrefs.Unload();
        }

        // ---- objects and their life-cycle

        internal static void Created(GameObject go)
        {
            if (!go.coreAsset)
            {
                objects.Add(go);
                if (building > 0)
                {
                    built.Add(go);
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && !c.coreGameObject.coreAsset)
            {
                behaviours.Add(mb);
                SyncComponent(c);
            }
        }

        internal static void SyncComponent(Component c)
        {
            if (c is MonoBehaviour mb && !c.coreGameObject.coreAsset && !c.coreGameObject.coreDestroyed)
            {
                if (building > 0)
                {
                    built.Add(c.coreGameObject);
                }
                else
                {
                    SyncBehaviour(mb);
                }
            }
        }

        // Brings every behaviour below go in line with its active state: Awake once, OnEnable/OnDisable on change.
        internal static void Sync(GameObject go)
        {
            if (go.coreAsset || go.coreDestroyed)
            {
                return;
            }
            if (building > 0)
            {
                built.Add(go);
                return;
            }
            foreach (Component c in go.coreComponents.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    SyncBehaviour(mb);
                }
            }
            foreach (Transform child in go.transform.coreChildren.ToArray())
            {
                Sync(child.gameObject);
            }
        }

        static void SyncBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.coreGameObject;
            if (mb.coreDestroyed)
            {
                return;
            }
            if (!mb.coreAwoken && go.activeInHierarchy)
            {
                mb.coreAwoken = true;
                FillSerialized(mb);
                Send(mb, "Awake");
            }
            bool want = mb.coreEnabled && !mb.coreDestroyed && go.activeInHierarchy;
            if (want && !mb.coreEnableCalled)
            {
                mb.coreEnableCalled = true;
                Send(mb, "OnEnable");
                if (!mb.coreStarted)
                {
                    startQueue.Add(mb);
                }
            }
            else if (!want && mb.coreEnableCalled)
            {
                mb.coreEnableCalled = false;
                Send(mb, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                StopCoroutines(mb, c => true);
            }
        }

        static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> all = new List<GameObject> { go };
            for (int i = 0; i < all.Count; i++)
            {
                all.AddRange(all[i].transform.coreChildren.Select(t => t.gameObject));
            }
            return all;
        }

        internal static GameObject[] SceneObjects()
        {
            return objects.Where(g => !g.coreDestroyed).ToArray();
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.coreComponents.ToArray())
                {
                    if (type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static IEnumerable<Type> RequiredComponents(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (t != null)
                    {
                        yield return t;
                    }
                }
            }
        }

        internal static object NewInstance(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- destroy

        internal static void DestroyLater(Object obj, float delay)
        {
            if (!(obj is null) && !obj.coreDestroyed)
            {
                destroyQueue.Add((obj, time + delay));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.coreDestroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.coreAsset)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                List<GameObject> all = Subtree(go);
                List<MonoBehaviour> mbs = all.SelectMany(g => g.coreComponents.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour mb in mbs.Where(b => b.coreEnableCalled))
                {
                    mb.coreEnableCalled = false;
                    Send(mb, "OnDisable");
                }
                foreach (MonoBehaviour mb in mbs.Where(b => b.coreAwoken))
                {
                    Send(mb, "OnDestroy");
                }
                foreach (GameObject g in all)
                {
                    g.coreDestroyed = true;
                    g.coreComponents.ForEach(c => c.coreDestroyed = true);
                }
                mbs.ForEach(Forget);
                go.transform.SetParentRaw(null);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.coreEnableCalled)
                    {
                        mb.coreEnableCalled = false;
                        Send(mb, "OnDisable");
                    }
                    if (mb.coreAwoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                    Forget(mb);
                }
                c.coreDestroyed = true;
                c.coreGameObject.coreComponents.Remove(c);
            }
            else
            {
                Send(obj, "OnDestroy");
                obj.coreDestroyed = true;
            }
        }

        static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb, c => true);
            CancelInvokes(mb, null);
        }

        static void RunDestroys()
        {
            var due = destroyQueue.FindAll(d => d.time <= time + Epsilon);
            destroyQueue.RemoveAll(d => d.time <= time + Epsilon);
            foreach (var d in due)
            {
                DestroyNow(d.obj);
            }
            objects.RemoveAll(g => g.coreDestroyed);
            behaviours.RemoveAll(b => b.coreDestroyed);
        }

        // ---- the frame's messages

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] list = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in list)
                {
                    if (!mb.coreStarted && mb.coreEnabled && !mb.coreDestroyed && mb.coreGameObject.activeInHierarchy)
                    {
                        mb.coreStarted = true;
                        Send(mb, "Start");
                    }
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.coreStarted && mb.coreEnabled && !mb.coreDestroyed && mb.coreGameObject.activeInHierarchy)
                {
                    Send(mb, message);
                }
            }
        }

        // Methods of that name taking 0 or 1 parameter, most derived first, with their parameter type (null: none).
        static (MethodInfo method, Type param)[] Methods(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var found))
            {
                var list = new List<(MethodInfo, Type)>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (m.Name == name && !m.IsGenericMethodDefinition && ps.Length <= 1)
                        {
                            list.Add((m, ps.Length == 0 ? null : ps[0].ParameterType));
                        }
                    }
                }
                methods[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        static (MethodInfo method, Type param) Pick(object target, string name, object value, bool hasArg)
        {
            var ms = Methods(target.GetType(), name);
            foreach (var m in ms)
            {
                if (hasArg && m.param != null && (value == null ? !m.param.IsValueType : m.param.IsInstanceOfType(value)))
                {
                    return m;
                }
            }
            foreach (var m in ms)
            {
                if (m.param == null)
                {
                    return m;
                }
            }
            return (null, null);
        }

        static object Call(object target, (MethodInfo method, Type param) m, object value)
        {
            try
            {
                return m.method.Invoke(target, m.param == null ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // A message by name (private methods too); a returned IEnumerator runs as a coroutine. False if none takes it.
        internal static bool Send(object target, string name, object value = null, bool hasArg = false)
        {
            var m = Pick(target, name, value, hasArg);
            if (m.method == null)
            {
                return false;
            }
            if (Call(target, m, value) is IEnumerator routine && target is MonoBehaviour mb)
            {
                StartCoroutine(mb, routine, name);
            }
            return true;
        }

        internal static object CallMethod(MonoBehaviour target, string name, object value, bool hasArg)
        {
            var m = Pick(target, name, value, hasArg);
            if (m.method == null)
            {
                Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + " which couldn't be found.");
                return null;
            }
            return Call(target, m, value);
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (owner.coreDestroyed || !owner.coreGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, method);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine up to its next wait.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        foreach (Coroutine waiting in coroutines.Where(w => !w.done && w.wait == co).ToArray())
                        {
                            Advance(waiting);
                        }
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.frame = Time.frameCount + 1;
                if (y is WaitForSeconds ws)
                {
                    co.until = (float)(time + ws.seconds);
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.frame = inFrame && phase != Phase.End ? Time.frameCount : Time.frameCount + 1;
                }
                else if (y is WaitForFixedUpdate)
                {
                    co.frame = fixedSteps + 1;
                }
                else if (y is Coroutine || y is AsyncOperation)
                {
                    co.frame = Time.frameCount;
                }
                return;
            }
        }

        static bool Ready(Coroutine co, Phase p)
        {
            object w = co.wait;
            if (w is WaitForFixedUpdate)
            {
                return p == Phase.Fixed && fixedSteps >= co.frame;
            }
            if (w is WaitForEndOfFrame)
            {
                return p == Phase.End && Time.frameCount >= co.frame;
            }
            if (p != Phase.Frame || Time.frameCount < co.frame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return time + Epsilon >= co.until;
            }
            if (w is Coroutine other)
            {
                return other.done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            return true;
        }

        static void RunCoroutines(Phase p)
        {
            phase = p;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.coreDestroyed || !co.owner.coreGameObject.activeInHierarchy)
                {
                    co.done = true;
                }
                else if (Ready(co, p))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner && which(co))
                {
                    co.done = true;
                }
            }
        }

        // ---- Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            foreach (Invocation inv in invokes)
            {
                if (inv.target == (object)target && (method == null || inv.method == method))
                {
                    inv.cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(inv => !inv.cancelled && inv.target == (object)target && (method == null || inv.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.cancelled || inv.target.coreDestroyed)
                {
                    inv.cancelled = true;
                }
                else if (time + Epsilon >= inv.time)
                {
                    if (inv.repeat > 0f)
                    {
                        inv.time += inv.repeat;
                    }
                    else
                    {
                        inv.cancelled = true;
                    }
                    CallMethod(inv.target, inv.method, null, false);
                }
            }
            invokes.RemoveAll(inv => inv.cancelled);
        }

        // ---- Instantiate: a copy of the serialized state, references inside the copy pointing into it

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.coreDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.coreGameObject;
            if (src is null)
            {
                Object copy = (Object)NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CopyTree(src, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map, 0);
                }
            }
            root.name = src.name + "(Clone)";
            Transform t = root.transform;
            t.SetParentRaw(parent);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent is null ? src.transform.parent != null : worldStays)
            {
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
            }
            if (parent is null || !parent.gameObject.coreAsset)
            {
                foreach (GameObject g in Subtree(root))
                {
                    g.coreAsset = false;
                    Created(g);
                    behaviours.AddRange(g.coreComponents.OfType<MonoBehaviour>());
                }
                Sync(root);
            }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.coreActive = src.coreActive;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.coreComponents)
            {
                if (!(c is Transform))
                {
                    Component copy = (Component)NewInstance(c.GetType());
                    go.Attach(copy);
                    if (c is Behaviour b)
                    {
                        ((Behaviour)copy).coreEnabled = b.coreEnabled;
                    }
                    map[c] = copy;
                }
            }
            foreach (Transform child in src.transform.coreChildren)
            {
                CopyTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            }
            return go;
        }

        static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(Transform);
        }

        static bool IsStub(Type t)
        {
            return t.Assembly == typeof(Engine).Assembly;
        }

        // Stand-in types copy all their fields; the game's types copy what Unity serializes.
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && !IsCore(t); t = t.BaseType)
            {
                bool stub = IsStub(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (stub || IsSerialized(f))
                    {
                        f.SetValue(dst, CloneValue(f.GetValue(src), map, depth, stub));
                    }
                }
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth, bool stub)
        {
            if (v == null || v is string || v is Delegate)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 10)
            {
                return t.IsValueType ? v : null;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CloneValue(a.GetValue(i), map, depth + 1, stub), i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v)
                {
                    nl.Add(CloneValue(x, map, depth + 1, stub));
                }
                return nl;
            }
            if (v is IDictionary d && t.IsGenericType)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d)
                {
                    nd[e.Key] = CloneValue(e.Value, map, depth + 1, stub);
                }
                return nd;
            }
            if (t.IsValueType)
            {
                return v;
            }
            if ((Serializable(t) || !stub && IsStub(t)) && !t.IsGenericType && t.Assembly != typeof(object).Assembly)
            {
                object copy = NewInstance(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return stub ? v : null;
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || ((Serializable(t) || IsStub(t)) && !t.IsGenericType && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);
        }

        // Unity's serializer leaves no serialized string, array, List or [Serializable] field of a script null.
        static void FillSerialized(object target, int depth = 0)
        {
            if (IsStub(target.GetType()) || depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t))
                {
                    continue;
                }
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : NewInstance(t);
                f.SetValue(target, value);
                if (!t.IsArray && t != typeof(string) && !t.IsGenericType)
                {
                    FillSerialized(value, depth + 1);
                }
            }
        }

        // The fields Unity serializes for a type (public or [SerializeField]), for Resources' JSON.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!serialized.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && !IsCore(t); t = t.BaseType)
                {
                    list.InsertRange(0, t.GetFields(Declared).Where(IsSerialized));
                }
                serialized[type] = fields = list.ToArray();
            }
            return fields;
        }

        // ---- scenes

        internal static int SceneIndex(string name)
        {
            return sceneNames.IndexOf(name);
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null;
        }

        internal static bool RequestScene(string name, AsyncOperation op)
        {
            if (name == null || !scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            // Unity's SceneManager.LoadScene never loads at once; the load happens in the next
            // frame. Here a synchronous request made between Steps builds the new scene before the
            // call returns. One made during a Step is queued and loaded at the end of that same
            // Step, after the destroys.
            if (op == null && !inFrame)
            {
                LoadScene(name, null);
            }
            else
            {
                sceneLoads.Add((name, op, Time.frameCount));
            }
            return true;
        }

        static void RunSceneLoads()
        {
            foreach (var load in sceneLoads.ToArray())
            {
                if (load.op == null || (load.op.allowSceneActivation && Time.frameCount > load.frame))
                {
                    sceneLoads.Remove(load);
                    LoadScene(load.name, load.op);
                }
                else
                {
                    // Unity reports an async load's progress as rising while it loads, and holds
                    // it at 0.9 while allowSceneActivation is false. Here progress jumps straight
                    // to 0.9 at the first end of frame. The load only completes on a later Step
                    // (frameCount greater than the request frame) once activation is allowed.
                    load.op.progress = 0.9f;
                }
            }
        }

        // Ends the current scene's objects (not DontDestroyOnLoad ones) and builds the new scene.
        static void LoadScene(string name, AsyncOperation op)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent is null && !go.coreDontDestroy)
                {
                    DestroyNow(go);
                }
            }
            objects.RemoveAll(g => g.coreDestroyed);
            behaviours.RemoveAll(b => b.coreDestroyed);
            activeScene = new Scene(name, SceneIndex(name));
            Build(scenes[name]);
            op?.Complete();
            SceneManager.RaiseLoaded(activeScene);
        }
    }
}
