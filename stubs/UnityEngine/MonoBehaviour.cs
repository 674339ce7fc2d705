// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour: messages by name (Awake, OnEnable, Start, ...) and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        internal override string Name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal override void DestroyNow()
        {
            destroyed = true;
            if (!gameObject.dying)
                gameObject.components.Remove(this);
        }

        public bool CompareTag(string tag) { return gameObject.tag == tag; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public Component GetComponent(string type) { return gameObject.GetComponent(type); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentInChildren(type, includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        public Component GetComponentInParent(Type type) { return gameObject.GetComponentInParent(type); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }

        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(methodName, parameter, options); }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.live; } }

        /// <summary>
        /// A plain Behaviour reacts to nothing when enabled changes in this stub, since this body
        /// is empty and only MonoBehaviour overrides it; in Unity, disabling a built-in Behaviour
        /// such as a Camera or a Light stops its engine work.
        /// </summary>
        internal virtual void Refresh() { }
    }

    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake ran; on: OnEnable ran last (active and enabled); started: Start ran.
        internal bool awoken, on, started;

        internal override void Refresh()
        {
            if (destroyed)
                return;
            bool live = gameObject.live;
            if (live && !awoken)
            {
                awoken = true;
                EngineHost.Send(this, "Awake");
                if (destroyed)
                    return;
            }
            if (live && enabled != on)
            {
                on = !on;
                EngineHost.Send(this, on ? "OnEnable" : "OnDisable");
            }
            else if (!live && on)
            {
                on = false;
                EngineHost.Send(this, "OnDisable");
            }
            if (!live)
                StopAllCoroutines();
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            if (on)
            {
                on = false;
                EngineHost.Send(this, "OnDisable");
            }
            StopAllCoroutines();
            if (awoken)
                EngineHost.Send(this, "OnDestroy");
            base.DestroyNow();
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = EngineHost.FindMethod(GetType(), methodName) == null ? null : EngineHost.Send(this, methodName, value) as IEnumerator;
            if (routine != null)
                return StartCoroutine(routine, methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        // Runs the routine at once up to its first yield, as Unity does; refused while the object is inactive.
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = this, methodName = methodName, routine = routine };
            coroutine.stack.Push(routine);
            EngineHost.routines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(string methodName) { EngineHost.routines.ForEach(c => c.done |= ReferenceEquals(c.owner, this) && c.methodName == methodName); }

        public void StopCoroutine(IEnumerator routine) { EngineHost.routines.ForEach(c => c.done |= ReferenceEquals(c.owner, this) && c.routine == routine); }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopAllCoroutines() { EngineHost.routines.ForEach(c => c.done |= ReferenceEquals(c.owner, this)); }
    }
}
