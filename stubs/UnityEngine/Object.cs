// Stands in for UnityEngine.Object: names, destroyed-is-null, Destroy, Find and Instantiate (a deep copy of a GameObject tree).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string m_Name;
        internal bool destroyed;

        public string name { get { return Name; } set { Name = value; } }

        internal virtual string Name { get { return m_Name; } set { m_Name = value; } }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed, yNull = (object)y == null || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return exists != null; }

        // Runs the object's OnDisable/OnDestroy and removes it now.
        internal virtual void DestroyNow() { destroyed = true; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        // Done at the end of the frame in which Time.time reaches now + t.
        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
                EngineHost.destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
                obj.DestroyNow();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? ((Component)target).gameObject;
            g.keep = true;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        // Objects of the scene (not assets) on active GameObjects, in creation order.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in GameObject.all)
            {
                if (!g.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(g))
                    found.Add(g);
                found.AddRange(g.components.Where(type.IsInstanceOfType));
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }

        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, Vector3.zero, Quaternion.identity); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, position, rotation); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        /// <summary>
        /// A null original gets no check here and ends in a NullReferenceException, unlike Unity,
        /// which throws an ArgumentException saying that the object to instantiate is null.
        /// </summary>
        static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            Component component = original as Component;
            if (component != null)
            {
                GameObject copy = (GameObject)Clone(component.gameObject, parent, place, position, rotation);
                return copy.components[component.gameObject.components.IndexOf(component)];
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject;
            if (source == null)
            {
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            List<GameObject> made = new List<GameObject>();
            GameObject root = CloneTree(source, map, made);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            if (parent != null)
                root.transform.SetParent(parent, false);
            if (place)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            foreach (GameObject g in made)
            {
                g.inScene = true;
                GameObject.all.Add(g);
            }
            root.RefreshTree();
            return root;
        }

        // New objects and components (not yet in the scene) with the source's transform values; map holds old -> new.
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject g = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            g.activeSelf = source.activeSelf;
            made.Add(g);
            map[source] = g;
            if (source.transform is RectTransform)
                g.AddComponent(typeof(RectTransform));
            Transform from = source.transform, to = g.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[from] = to;
            foreach (Component c in source.components.Skip(1))
            {
                Component copy = g.AddComponent(c.GetType());
                if (c is Behaviour)
                    ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                map[c] = copy;
            }
            foreach (Transform child in from.children)
                CloneTree(child.gameObject, map, made).transform.SetParent(to, false);
            return g;
        }

        static readonly Type[] engineBases = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        // Copies the fields a Unity prefab would keep: values, UnityEngine.Object references (remapped into the copy),
        // arrays and Lists, UnityEvents and [Serializable] classes. Other fields keep what the copy's constructor gave.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // Every instance field of a copyable type is copied, public or private and readonly or
            // not, with no look at [SerializeField] or [NonSerialized]; Unity copies only what it
            // serializes, so its clones leave private fields without [SerializeField], and fields
            // marked [NonSerialized], at their defaults where this stub carries the values over.
            for (Type t = from.GetType(); !engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Copyable(f.FieldType))
                        f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static bool Copyable(Type t)
        {
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
                || t.IsArray && Copyable(t.GetElementType())
                || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0])
                || t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string)
                return value;
            Object obj = value as Object;
            if ((object)obj != null)
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is UnityEventBase)
                return ((UnityEventBase)value).Clone(map);
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            Type t = value.GetType();
            if (value is IList && t.IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    list.Add(Copy(item, map));
                return list;
            }
            if (t.IsPrimitive || t.IsEnum || t.Assembly == typeof(object).Assembly || t.Assembly == typeof(Object).Assembly)
                return value;
            object instance = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, instance, map);
            return instance;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also sends Awake and OnEnable to
        /// the new object. A type that is not a ScriptableObject fails the cast with an exception
        /// here, while Unity logs an error instead.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
