// Stands in for UnityEngine.GameObject: components, active state, tag, layer, finding and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        // The scene's objects (not assets), in creation order.
        internal static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, keep, dying;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        // An asset (a loaded prefab, or a copy being made) is not in the scene and gets no messages.
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            inScene = !asset;
            if (inScene)
                all.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        internal bool live { get { return inScene && !destroyed && activeInHierarchy; } }

        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            RefreshTree();
        }

        // Brings every behaviour of this tree up to date with its active state (Awake, OnEnable, OnDisable).
        internal void RefreshTree()
        {
            foreach (Component c in components.ToArray())
            {
                if (destroyed || dying)
                    return;
                if (c is Behaviour)
                    ((Behaviour)c).Refresh();
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.RefreshTree();
        }

        internal override void DestroyNow()
        {
            if (dying)
                return;
            dying = true;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray())
                c.DestroyNow();
            if (transform.parent != null)
                transform.parent.children.Remove(transform);
            all.Remove(this);
            destroyed = true;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                UseRectTransform();
                return transform;
            }
            // RequireComponent attributes are not read here, so required components are not added
            // alongside, as Unity adds them.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour)
                ((Behaviour)c).Refresh();
            return c;
        }

        // Unity swaps the Transform for a RectTransform when a UI object needs one.
        void UseRectTransform()
        {
            if (transform is RectTransform)
                return;
            Transform old = transform;
            RectTransform rect = new RectTransform { gameObject = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rect.parent_ = old.parent_;
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children)
                child.parent_ = rect;
            if (old.parent_ != null)
                old.parent_.children[old.parent_.children.IndexOf(old)] = rect;
            components[0] = transform = rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T)
                    return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }

        public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        // Depth first, this object first; only active objects unless includeInactive.
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return null;
            Component found = GetComponent(type);
            foreach (Transform child in transform.children)
                found = found ?? child.gameObject.GetComponentInChildren(type, includeInactive);
            return found;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform.children)
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            if (!activeInHierarchy)
                return null;
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component found = t.gameObject.GetComponent(type);
                if (found != null)
                    return found;
            }
            return null;
        }

        // By name, or by path ("Canvas/Menu") ending at the object; active objects only.
        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.activeInHierarchy && (name.Contains('/') ? ("/" + PathOf(g.transform)).EndsWith("/" + name.TrimStart('/')) : g.name == name));
        }

        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        /// <summary>
        /// A tag that is not defined gives null here, and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, which throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }

        public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Message(methodName, value, options, false); }

        public void SendMessage(string methodName, SendMessageOptions options) { Message(methodName, null, options, false); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Message(methodName, parameter, options, true); }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { Message(methodName, null, options, true); }

        void Message(string methodName, object value, SendMessageOptions options, bool broadcast)
        {
            if (!Deliver(methodName, value, broadcast) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Calls the method on every MonoBehaviour of this active object (and of its active children when broadcast).
        bool Deliver(string methodName, object value, bool broadcast)
        {
            bool found = false;
            if (!activeInHierarchy)
                return false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || EngineHost.FindMethod(c.GetType(), methodName) == null)
                    continue;
                found = true;
                EngineHost.Send(c, methodName, value);
            }
            if (broadcast)
                foreach (Transform child in transform.children.ToArray())
                    found |= child.gameObject.Deliver(methodName, value, true);
            return found;
        }
    }
}
