/*
 * Offers three singleton patterns: a plain class built once when its static field initializes, a
 * MonoBehaviour found in the scene or created on a new GameObject at first access, and a
 * MonoBehaviour that registers itself in Awake and clears itself on destroy.
 */
using UnityEngine;

/// <summary>
/// I am Singleton.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static readonly T singleton = new T();
    public static T I{ get { return singleton; } }
}

/// <summary>
/// I am Singleton Mono Behaviour
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    static T singleton;
    public static bool IsInstanceValid()
    {
        return singleton != null;
    }
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, naming the object
    /// after T.
    /// </summary>
    void Reset()
    {
        gameObject.name = typeof(T).Name;
    }
    public static T I
    {
        get
        {
            if (singleton == null)
            {
                // Lookup runs only while the cached reference is null, which for Unity objects
                // also holds after the instance is destroyed, so a new one is then found or
                // created.
                singleton = (T)FindObjectOfType(typeof(T));
                if (singleton == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = "[@" + typeof(T).Name + "]";
                    singleton = obj.AddComponent<T>();
                }
            }
            return singleton;
        }
    }
}

/// <summary>
/// I am Manual Singleton Mono Behaviour, register to instance in Awake and clear in OnDestroy.
/// </summary>
public class ManualSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    void Reset()
    {
        gameObject.name = typeof(T).Name;
    }

    protected virtual void Awake()
    {
        // The first Awake wins and later instances leave Instance unchanged; subclasses overriding
        // Awake must call base to register.
        if (Instance == null)
            Instance = (T)(object)this;
    }

    protected void OnDestroy()
    {
        // Only the registered instance clears the reference, so destroying a duplicate leaves it
        // intact.
        if (Instance == this)
            Instance = null;
    }

    protected void ClearInstance()
    {
        if (Instance == this)
            Instance = null;
    }
}
