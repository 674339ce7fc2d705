/*
 * Keeps one persistent GameObject per name across scene loads. Each instance survives loads and
 * registers in a static cache keyed by name. On a name clash, "!EventSystem" keeps the existing
 * copy, while any other name keeps the newcomer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class GlobalData : MonoBehaviour
{
    public static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (cache.ContainsKey(name))
        {
            if (name.Equals("!EventSystem"))
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                // For other names the older copy is destroyed so the newly loaded one takes its
                // place.
                DestroyImmediate(cache[name]);
                cache[name] = gameObject;
            }
        }
        else
        {
            cache[name] = gameObject;
        }
    }
}
