// Stand-in for the Unity engine (not Unity itself): the engine side of the frame loop (Awake/Start/Update/LateUpdate,
// Invoke, coroutines, end-of-frame destruction and scene loads, Instantiate) and UnityHost, the host's side that a test
// or the example uses to step frames and to register what a scene holds and what Resources.Load returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host program's side of the stand-in: what Unity's player and the project's assets would do.</summary>
    public static class UnityHost
    {
        public static float FrameTime = 1f / 30f;

        /// <summary>Raised by Reset, so that stand-ins with static state can clear it.</summary>
        public static event Action Resetting;

        /// <summary>Every line written through Debug.Log, LogWarning and LogError since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Ends the running game: the live behaviours hear OnApplicationPause(true), as when a phone's app is
        /// left, then every object is gone, scenes and resources are forgotten, time starts at 0.
        /// With keepSaved the PlayerPrefs and the files under persistentDataPath stay, as after quitting the app.</summary>
        public static void Reset(bool keepSaved = false)
        {
            Engine.SendToLive("OnApplicationPause", true);
            Resetting?.Invoke();
            Engine.Reset();
            if (!keepSaved)
            {
                if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
            }
            PlayerPrefs.Load();
            Log.Clear();
        }

        public static void RegisterScene(string name, Action build) { Engine.sceneBuilders[name] = build; }

        public static void RegisterResource(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null) Engine.MakeAsset(go);
            Engine.resources[path] = asset;
        }

        /// <summary>A prefab: a GameObject that is an asset, in no scene; its scripts do not run until it is instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            Engine.MakeAsset(go);
            return go;
        }

        public static void Frame() { Engine.Frame(FrameTime); }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Frame();
        }
    }

    internal sealed class SceneData
    {
        internal string name;
        internal int handle;
        internal bool loaded;
    }

    internal static class Engine
    {
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene, keptScene, buildingScene;
        static int nextSceneHandle = 1;

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, SceneManagement.LoadSceneMode>> pendingLoads =
            new List<KeyValuePair<string, SceneManagement.LoadSceneMode>>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static int deferAwake;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due, repeat;
        }

        static Engine() { Reset(); }

        internal static void Reset()
        {
            foreach (GameObject go in gameObjects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            pendingLoads.Clear();
            pendingAwake.Clear();
            deferAwake = 0;
            sceneBuilders.Clear();
            resources.Clear();
            scenes.Clear();
            keptScene = new SceneData { name = "DontDestroyOnLoad", handle = -1, loaded = true };
            activeScene = NewScene("Untitled");
            activeScene.loaded = true;
            buildingScene = null;
            Time.Reset();
            Random.Reset();
        }

        static SceneData NewScene(string name)
        {
            SceneData s = new SceneData { name = name, handle = nextSceneHandle++ };
            scenes.Add(s);
            return s;
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            go.scene = buildingScene ?? activeScene;
            gameObjects.Add(go);
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            go.scene = null;
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in gameObjects.ToArray()) if (!go.destroyed && !go.isAssetTree) yield return go;
        }

        internal static List<Object> FindObjects(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            return found;
        }

        internal static SceneData SceneOf(GameObject go) { return go.transform.root.gameObject.scene; }

        internal static void KeepOnLoad(GameObject root)
        {
            if (!root.isAsset) root.scene = keptScene;
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.go.activeInHierarchy && !b.go.isAssetTree;
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            if (Runs(b)) Awake(b);
        }

        static void Awake(MonoBehaviour b)
        {
            if (deferAwake > 0) { pendingAwake.Add(b); return; }
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        static void BeginDefer() { deferAwake++; }
        static void EndDefer()
        {
            if (--deferAwake > 0) return;
            MonoBehaviour[] list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (MonoBehaviour b in list) if (Runs(b)) Awake(b);
        }

        internal static void ActivationChanged(GameObject go)
        {
            if (go.isAssetTree) return;
            bool now = go.activeInHierarchy;
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                // This stub sends no OnEnable or OnDisable when activation changes; it only gives
                // a not yet awoken behaviour its Awake and stops the coroutines of inactive ones.
                // Unity also calls OnEnable or OnDisable on the enabled behaviours whose object's
                // active state in the hierarchy changed.
                if (now && Runs(b)) Awake(b);
                if (!b.go.activeInHierarchy) StopCoroutines(b, c => true);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.rectTransform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                Transform p = go.rectTransform.parentTransform;
                if (p != null) p.children.Remove(go.rectTransform);
                gameObjects.Remove(go);
            }
            else if (comp != null)
            {
                // Destroying a Transform does nothing in this stub and gives no message, whereas
                // Unity refuses it and logs an error saying that destroying the transform
                // component is not allowed.
                if (comp is Transform) return;
                DestroyComponent(comp);
                comp.go.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            c.destroyed = true;
            // Not b == null: a destroyed object compares equal to null.
            if (ReferenceEquals(b, null)) return;
            behaviours.Remove(b);
            coroutines.RemoveAll(co => ReferenceEquals(co.owner, b));
            invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
            // Only OnDestroy is sent here. Unity first sends OnDisable to a behaviour that was
            // enabled on an active object, then OnDestroy.
            if (b.awoken) Call(b, "OnDestroy");
        }

        // ---- methods found by name, whatever their access ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters) { found = m; break; }
                }
            }
            methods[key] = found;
            return found;
        }

        static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m == null) return;
            object result = Invoke(m, b, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null) StartCoroutine(b, routine);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        internal static bool CallMessage(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 1);
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Invoke(m, b, new[] { value });
                return true;
            }
            m = FindMethod(b.GetType(), name, 0);
            if (m == null) return false;
            Invoke(m, b, null);
            return true;
        }

        internal static void SendToLive(string name, object value)
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (Runs(b)) CallMessage(b, name, value);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = b, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour b, string method)
        {
            invokes.RemoveAll(i => i.owner == b && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour b, string method)
        {
            return invokes.Exists(i => i.owner == b && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.due += i.repeat;
                else invokes.Remove(i);
                if (i.owner.destroyed) continue;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Invoke(m, i.owner, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = b, routine = routine };
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == b && which(co)) { co.done = true; coroutines.Remove(co); }
            }
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.waitFor = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext())
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator) { co.stack.Push((IEnumerator)current); continue; }
                // Any yielded value that is not an enumerator, WaitForSeconds,
                // WaitForSecondsRealtime or a Coroutine just waits until the next frame here. So
                // WaitForEndOfFrame resumes a frame later than in Unity, which resumes it at the
                // end of the same frame after rendering.
                co.waitFor = current;
                if (current is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                if (current is WaitForSecondsRealtime) co.resumeAt = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)current).seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame == Time.frameCount || co.owner.destroyed || !co.owner.go.activeInHierarchy) continue;
                object w = co.waitFor;
                if (w is WaitForSeconds && Time.time < co.resumeAt - 1e-5f) continue;
                if (w is WaitForSecondsRealtime && Time.realtimeSinceStartup < co.resumeAt - 1e-5f) continue;
                if (w is Coroutine && !((Coroutine)w).done) continue;
                Step(co);
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            BeginDefer();
            GameObject clone;
            try
            {
                clone = CloneTree(sourceObject, map, sources);
                foreach (Component c in sources) CopyFields(c, (Component)map[c], map);
                clone.name = sourceObject.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldSpace);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                foreach (Component c in sources)
                {
                    MonoBehaviour b = map[c] as MonoBehaviour;
                    if (b != null && Runs(b)) Awake(b);
                }
            }
            finally
            {
                EndDefer();
            }
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject go = new GameObject(source.name);
            go.activeValue = source.activeValue;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            sources.Add(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                if (copy is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                go.components.Add(copy);
                if (copy is MonoBehaviour) behaviours.Add((MonoBehaviour)copy);
                map[c] = copy;
                sources.Add(c);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, sources);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        // Unity copies what it serializes: every field of its own components, and the public or [SerializeField]
        // fields of scripts. References into the copied tree are pointed at the copies.
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value;
                    if (TryCopy(f.GetValue(source), f.FieldType, map, out value)) f.SetValue(target, value);
                }
            }
        }

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || type.IsValueType || value is string) return true;
            if (value is Object)
            {
                Object mapped;
                if (map.TryGetValue((Object)value, out mapped)) copy = mapped;
                return true;
            }
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    object item;
                    TryCopy(a.GetValue(i), type.GetElementType(), map, out item);
                    a.SetValue(item, i);
                }
                copy = a;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object c;
                    TryCopy(item, type.GetGenericArguments()[0], map, out c);
                    list.Add(c);
                }
                copy = list;
                return true;
            }
            // An instance of a [Serializable] class is copied by reference in this stub, so the
            // original and the clone share one object. Unity's serialization gives the clone its
            // own instance with its serialized fields copied.
            return (type.Attributes & TypeAttributes.Serializable) != 0;
        }

        // ---- scenes ----

        internal static void QueueLoad(string name, SceneManagement.LoadSceneMode mode)
        {
            pendingLoads.Add(new KeyValuePair<string, SceneManagement.LoadSceneMode>(name, mode));
        }

        static void LoadScene(string name, SceneManagement.LoadSceneMode mode)
        {
            if (mode == SceneManagement.LoadSceneMode.Single)
            {
                foreach (GameObject go in LiveGameObjects())
                {
                    if (go.transform.parent == null && go.scene != keptScene) DestroyNow(go);
                }
                scenes.Clear();
            }
            SceneData scene = NewScene(name);
            if (mode == SceneManagement.LoadSceneMode.Single) activeScene = scene;
            Action build;
            buildingScene = scene;
            BeginDefer();
            try
            {
                // A name with no registered builder silently yields an empty loaded scene here.
                // Unity instead logs an error that the scene couldn't be loaded because it was not
                // added to the build settings, and loads nothing.
                if (sceneBuilders.TryGetValue(name, out build)) build();
            }
            finally
            {
                buildingScene = null;
                EndDefer();
            }
            scene.loaded = true;
            Time.levelLoadTime = Time.time;
        }

        internal static bool UnloadScene(SceneData scene)
        {
            if (scene == null || !scenes.Contains(scene)) return false;
            foreach (GameObject go in LiveGameObjects())
            {
                if (go.transform.parent == null && go.scene == scene) DestroyNow(go);
            }
            scenes.Remove(scene);
            // Unloading the only loaded scene succeeds in this stub and a new empty scene takes
            // its place. Unity does not support unloading the last loaded scene and refuses it.
            if (activeScene == scene) activeScene = scenes.Count > 0 ? scenes[0] : NewScene("Untitled");
            return true;
        }

        // ---- the frame ----

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && Runs(b) && b.enabled && b.awoken)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Runs(b) && b.enabled) Call(b, "Update");
            }
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Runs(b) && b.enabled) Call(b, "LateUpdate");
            }
            foreach (KeyValuePair<Object, float> d in pendingDestroy.ToArray())
            {
                if (d.Value > Time.time + 1e-5f) continue;
                pendingDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            while (pendingLoads.Count > 0)
            {
                KeyValuePair<string, SceneManagement.LoadSceneMode> load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadScene(load.Key, load.Value);
            }
        }
    }
}
