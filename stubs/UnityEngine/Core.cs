// Stand-in of the engine's object model (Object, GameObject, Component, MonoBehaviour, Transform, coroutines):
// the engine can't be had here. It keeps the hierarchy and the active state, and sends the script messages by name
// in the engine's order; EngineHost (Host.cs) runs the frames and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives the bare name; Unity's ToString adds the type in parentheses after the name.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f) { EngineHost.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object => EngineHost.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => EngineHost.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => EngineHost.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => EngineHost.Clone(original, parent, true, position, rotation);

        /// <summary>Active objects only, in the order they were made.</summary>
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>()
                .Where(c => !c.destroyed).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, asset;
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Every object gets a RectTransform here, so a cast to RectTransform always succeeds;
            // in Unity a plain object has a Transform, and such a cast fails.
            transform = new RectTransform();
            Attach(transform);
            EngineHost.Register(this);
            foreach (Type t in types) AddComponent(t);
        }

        internal void Attach(Component c) { c.owner = this; components.Add(c); }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineHost.Reconcile(this);
        }

        /// <summary>
        /// Only compares the strings; Unity reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && !c.destroyed) return t; return default(T); }
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return EngineHost.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.FillNulls(c);
            Attach(c);
            EngineHost.Added(c);
            return c;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get { return owner?.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; if (owner != null) EngineHost.Reconcile(owner); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        /// <summary>Runs the routine up to its first yield at once, as the engine does; an inactive object starts none.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, owner = this };
            EngineHost.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine co in EngineHost.coroutines) if (co.owner == this && co.routine == routine) co.done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine co in EngineHost.coroutines) if (co.owner == this) co.done = true; }

        public void Invoke(string methodName, float time) { EngineHost.invokes.Add(new EngineHost.Timed(this, methodName, Time.time + time)); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = owner.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != owner.activeInHierarchy) EngineHost.Reconcile(owner);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>Walks a copy of the children, so that a child may be destroyed on the way.</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Built from sizeDelta and pivot alone; Unity also adds the parent's size times the spread
        /// between the anchors, so stretched elements get other sizes here.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object wait;
        internal float until;
        internal int frame;

        internal void Step()
        {
            if (done) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { done = true; return; }
            wait = routine.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds w) until = Time.time + w.seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (wait is WaitForSeconds) return Time.time >= until;
            if (wait is Coroutine c) return c.done;
            if (wait is WWW www) return www.isDone && Time.frameCount > frame;
            return Time.frameCount > frame;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// Has no effect in this stub; in Unity, adding the script with AddComponent also adds the
    /// required component when it is missing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
