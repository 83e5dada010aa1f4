// Stand-in of the engine's player loop: the engine can't be had here, so EngineHost does its part for the start
// (example/) and the tests: scenes built by registered builders, resources, the frame loop (Start, FixedUpdate and
// physics, mouse messages, Update, Invoke, coroutines, OnGUI, end of frame), Destroy, Instantiate and the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal sealed class Timed
        {
            public readonly Object target;
            public readonly string method;
            public readonly float at;
            public Timed(Object target, string method, float at) { this.target = target; this.method = method; this.at = at; }
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timed> invokes = new List<Timed>();
        static readonly List<Timed> destroys = new List<Timed>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int deferDepth;
        static string pendingScene;
        static float fixedTime;
        static GameObject mouseTarget;
        internal static Scene activeScene;

        /// <summary>Exceptions thrown by the scripts' messages: logged and passed over, as the engine does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Forgets every object, scene, resource, timer and setting state, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear(); scenes.Clear(); resources.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            Exceptions.Clear();
            deferDepth = 0; pendingScene = null; fixedTime = 0; mouseTarget = null; activeScene = default(Scene);
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            SocialPlatforms.Local.Reset();
            Advertisements.Advertisement.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Registers a scene's builder; the build index is the order of registration.</summary>
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }
        public static void AddResource(string path, Object asset) { resources[path] = asset; }
        internal static Object Resource(string path) { resources.TryGetValue(path, out Object o); return o == null ? null : o; }
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Runs the action with the messages of every object it makes held back, then sends them
        /// (Awake and OnEnable), as the engine does when a scene or a prefab is loaded.</summary>
        public static void Build(Action action)
        {
            deferDepth++;
            try { action(); }
            finally { if (--deferDepth == 0) ReconcileAll(); }
        }

        /// <summary>Turns a built object into an asset: no messages, not found among the scene's objects, kept
        /// across scenes, and cloned by Instantiate.</summary>
        public static T MakePrefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            foreach (GameObject g in Tree(go)) g.asset = true;
            return obj;
        }

        public static IEnumerable<GameObject> Objects => Live();

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.asset).ToArray();
        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        static IEnumerable<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();

        internal static void Added(Component c)
        {
            if (deferDepth == 0 && c is MonoBehaviour mb) Reconcile(mb);
        }

        internal static void Reconcile(GameObject go)
        {
            if (deferDepth > 0) return;
            foreach (GameObject g in Tree(go))
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) Reconcile(mb);
        }

        static void ReconcileAll()
        {
            foreach (GameObject go in objects.ToArray())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) Reconcile(mb);
        }

        /// <summary>Brings a behaviour's Awake, OnEnable and OnDisable up to date with its object's state.</summary>
        static void Reconcile(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (mb.destroyed || go == null || go.asset) return;
            bool active = go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool on = active && mb.enabled && !mb.destroyed && mb.awoken;
            if (on && !mb.onEnabled)
            {
                mb.onEnabled = true;
                Send(mb, "OnEnable");
            }
            else if (!on && mb.onEnabled)
            {
                mb.onEnabled = false;
                Send(mb, "OnDisable");
            }
            if (!go.activeInHierarchy) mb.StopAllCoroutines();
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            // A zero delay destroys at once here, so the object tests as null right after the
            // call; Unity keeps it until the end of the current frame's update.
            if (t > 0) destroys.Add(new Timed(obj, null, Time.time + t));
            else DestroyNow(obj);
        }

        /// <summary>
        /// A Transform passed here is only marked destroyed and stays in its object's list; Unity
        /// refuses to destroy a Transform and logs an error.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                GameObject[] tree = Tree(go).ToArray();
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                foreach (GameObject g in tree) g.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                if (mouseTarget == go) mouseTarget = null;
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
                if (mb.awoken) Send(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (placed) { copy.transform.position = position; copy.transform.rotation = rotation; }
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) Serialization.Copy(c, (Component)pair.Value, map);
            });
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.active, tag = source.tag, layer = source.layer };
            map[source] = go;
            Transform s = source.transform, d = go.transform;
            map[s] = d;
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            var rs = (RectTransform)s; var rd = (RectTransform)d;
            rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax; rd.anchoredPosition = rs.anchoredPosition; rd.sizeDelta = rs.sizeDelta; rd.pivot = rs.pivot;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.children.ToArray())
                CloneTree(child.gameObject, map).transform.SetParent(d, false);
            return go;
        }

        /// <summary>Calls the named method of the script, private ones and those of its base classes too; a routine
        /// it returns (IEnumerator Start) runs as a coroutine. An exception is logged and passed over.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null, bool hasArg = false)
        {
            MethodInfo m = Method(mb.GetType(), message);
            if (m == null) return;
            int count = m.GetParameters().Length;
            if (count > 1 || (count == 1 && !hasArg)) return;
            try
            {
                object result = m.Invoke(mb, count == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static void SendToObject(GameObject go, string message, object arg = null, bool hasArg = false)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb.onEnabled) Send(mb, message, arg, hasArg);
        }

        internal static void LoadScene(string name) { pendingScene = name; }

        static void LoadSceneNow(string name)
        {
            int index = SceneIndex(name);
            if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the build."); return; }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.kept && !go.asset && go.transform.parent == null) DestroyNow(go);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
            activeScene = new Scene(name, index);
            Build(scenes[index].build);
            SceneManager.Loaded(activeScene);
        }

        /// <summary>One frame of dt seconds: a scene asked for is loaded first, then Start, FixedUpdate with the physics,
        /// the mouse messages, Update, due Invokes and delayed Destroys, coroutines, LateUpdate, OnGUI, end of frame.</summary>
        public static void Frame(float dt = 1f / 30f)
        {
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
            Time.Advance(dt);
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.onEnabled && !mb.started && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }

            float frameDelta = Time.deltaTime;
            fixedTime += frameDelta;
            // At most ten fixed steps run per frame, and any leftover time carries over to later
            // frames; Unity limits the catch-up by Time.maximumDeltaTime instead.
            for (int n = 0; fixedTime >= Time.fixedDeltaTime && n < 10; n++)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            Mouse();
            Call("Update");
            foreach (Timed d in destroys.Where(d => Time.time >= d.at).ToArray()) { destroys.Remove(d); Destroy(d.target, 0); }
            foreach (Timed i in invokes.Where(i => Time.time >= i.at).ToArray())
            {
                invokes.Remove(i);
                // A method that is not found is passed over silently here; Unity logs an error for
                // it.
                if (i.target is MonoBehaviour mb && !mb.destroyed) Send(mb, i.method);
            }
            Resume(false);
            Call("LateUpdate");
            GUI.labels.Clear();
            Call("OnGUI");
            Resume(true);
            Input.EndFrame();
            Time.frameCount++;
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.onEnabled && mb.started && !mb.destroyed) Send(mb, message);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) continue;
                if (co.Ready(endOfFrame)) co.Step();
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        /// <summary>
        /// Only OnMouseDown, OnMouseDrag and OnMouseUp are sent, to the object hit on press; Unity
        /// also sends OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
        /// </summary>
        static void Mouse()
        {
            if (Input.down)
            {
                Camera cam = Camera.main;
                mouseTarget = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit)
                    ? hit.collider.gameObject : null;
                if (mouseTarget != null) SendToObject(mouseTarget, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0) && mouseTarget != null) SendToObject(mouseTarget, "OnMouseDrag");
            if (Input.up && mouseTarget != null)
            {
                SendToObject(mouseTarget, "OnMouseUp");
                mouseTarget = null;
            }
        }

        /// <summary>The pointer, as the device reports it: a press or release is seen by the next frame.</summary>
        public static void SetMouse(Vector3 position, bool pressed) { Input.Set(position, pressed); }
    }

    /// <summary>The engine's serialization rules for script fields: public or [SerializeField] fields of serializable
    /// types are filled on AddComponent and copied by Instantiate; others keep their initial values.</summary>
    static class Serialization
    {
        static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays of arrays, and lists of arrays, pass here by their inner element type; Unity
            // serializes no nested array or list.
            if (t.IsArray) return SerializableType(t.GetElementType());
            Type list = ListType(t);
            if (list != null) return SerializableType(list.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsValueType ? t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false)
                : t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
        }

        static Type ListType(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t;
            return null;
        }

        /// <summary>The fields the engine keeps for an object: all of its own built-in ones, the serialized ones of a script.</summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool builtIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (builtIn ? !f.IsInitOnly : Serialized(f)) yield return f;
            }
        }

        internal static void FillNulls(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType) || !Serialized(f)) continue;
                Type t = f.FieldType;
                object value = t == typeof(string) ? string.Empty
                    : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : t.IsClass ? Activator.CreateInstance(t, true) : null;
                if (value == null) continue;
                if (t.IsClass && !t.IsArray && ListType(t) == null && t != typeof(string)) FillNulls(value, depth + 1);
                f.SetValue(target, value);
            }
        }

        internal static void Copy(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType())) f.SetValue(target, Value(f.GetValue(source), map));
        }

        static object Value(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Value(a.GetValue(i), map), i);
                return copy;
            }
            if (ListType(t) != null)
            {
                var copy = (IList)Activator.CreateInstance(t, true);
                foreach (object item in (IList)v) copy.Add(Value(item, map));
                return copy;
            }
            if (!SerializableType(t)) return v;
            object result = Activator.CreateInstance(t, true);
            Copy(v, result, map);
            return result;
        }
    }
}
