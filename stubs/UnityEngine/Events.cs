// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent, with persistent calls (handler names from prefab JSON).
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public abstract class UnityEventBase
    {
        // Persistent calls: "Handler" or "Handler:argument", looked up from owner up through its ancestors.
        readonly List<KeyValuePair<string, GameObject>> persistent = new List<KeyValuePair<string, GameObject>>();
        protected readonly List<System.Delegate> listeners = new List<System.Delegate>();

        internal void AddPersistentListener(string handler, GameObject owner) { persistent.Add(new KeyValuePair<string, GameObject>(handler, owner)); }

        // Only the listeners added in code; persistent calls stay, as in Unity.
        public void RemoveAllListeners() { listeners.Clear(); }

        // A copy for Instantiate: persistent calls bound to the copied owners, no code listeners.
        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)System.Activator.CreateInstance(GetType(), true);
            foreach (KeyValuePair<string, GameObject> call in persistent)
                copy.AddPersistentListener(call.Key, map.TryGetValue(call.Value, out Object owner) ? (GameObject)owner : call.Value);
            return copy;
        }

        // The first component (the owner's, then its ancestors') with a method of that name gets the call; the text
        // after ':' is converted to its parameter's type, else the event's argument is passed.
        protected void InvokePersistent(object argument)
        {
            foreach (KeyValuePair<string, GameObject> call in persistent.ToArray())
            {
                string[] parts = call.Key.Split(new[] { ':' }, 2);
                MethodInfo method = null;
                Component target = null;
                for (Transform t = call.Value.transform; t != null && method == null; t = t.parent)
                    foreach (Component c in t.gameObject.components)
                        if (method == null && (method = EngineHost.FindMethod(c.GetType(), parts[0])) != null)
                            target = c;
                if (method == null)
                {
                    Debug.LogError("No handler " + parts[0] + " for " + call.Value.name);
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                object value = parameters.Length == 0 || parts.Length == 1 ? argument : parameters[0].ParameterType.IsEnum
                    ? System.Enum.Parse(parameters[0].ParameterType, parts[1]) : System.Convert.ChangeType(parts[1], parameters[0].ParameterType, CultureInfo.InvariantCulture);
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, parameters.Length == 0 ? null : new[] { value }, null);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}
