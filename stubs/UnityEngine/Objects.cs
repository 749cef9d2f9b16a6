// Stand-in for Unity's object model: Object (with Unity's fake null), GameObject, Component,
// Behaviour, MonoBehaviour, Transform and RectTransform. Only the members the game's scripts call;
// the frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, false);
        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        internal bool prefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(t);
            Engine.objects.Add(this);
            foreach (var c in components.Where(c => c != typeof(RectTransform))) AddComponent(c);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.dirty = true;
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !(transform.root.gameObject.prefab);

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (!c.destroyed && c is T t) return t;
            return null;
        }

        public T[] GetComponents<T>() where T : class => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Engine.Refresh(this);
            return c;
        }

        static IEnumerable<GameObject> Active => Engine.objects.Where(g => !g.destroyed && g.InScene && g.activeInHierarchy);

        /// <summary>
        /// Matches the whole name exactly, so a name with '/' finds nothing here, unlike Unity,
        /// which walks it as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Active.FirstOrDefault(g => g.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// Any string works as a tag here, and one no object carries gives null; Unity throws for a
        /// tag that is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() where T : class => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        internal bool awoken, enabledNotified, started;

        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                Engine.Refresh(go);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Engine.Log.WriteLine(message);
    }

    public class Transform : Component
    {
        internal Vector3 localPos, localScl = Vector3.one;
        internal Quaternion localRot = Quaternion.identity;
        [NonSerialized] internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        /// <summary>World position, rotation and scale, computed once up the parent chain.</summary>
        void World(out Vector3 pos, out Quaternion rot, out Vector3 scale)
        {
            if (parentT == null)
            {
                pos = localPos;
                rot = localRot;
                scale = localScl;
                return;
            }
            parentT.World(out var pp, out var pr, out var ps);
            pos = pp + pr * Vector3.Scale(ps, localPos);
            rot = pr * localRot;
            scale = Vector3.Scale(ps, localScl);
        }

        public Vector3 position
        {
            get { World(out var p, out _, out _); return p; }
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get { World(out _, out var r, out _); return r; }
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale { get { World(out _, out _, out var s); return s; } }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent
        {
            get => parentT;
            set
            {
                var pos = position;
                var rot = rotation;
                var scale = lossyScale;
                SetParentRaw(value);
                position = pos;
                rotation = rot;
                var ps = value == null ? Vector3.one : value.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                Engine.Refresh(go);
            }
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        internal void SetParentRaw(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            Engine.dirty = true;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            World(out var pos, out var rot, out var scale);
            return pos + rot * Vector3.Scale(scale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            World(out var pos, out var rot, out var s);
            var local = Quaternion.Inverse(rot) * (p - pos);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public void Rotate(float x, float y, float z) => localRot = localRot * Quaternion.Euler(x, y, z);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 point)
        {
            if (point == position) return;
            rotation = Quaternion.LookRotation(point - position);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are plain fields in this stub: setting them leaves localPosition and size
        /// untouched, unlike Unity, where anchoredPosition and sizeDelta move and resize the rect.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub, while Unity's HeaderAttribute keeps it in a
        /// public header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }
}
