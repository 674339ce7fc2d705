/*
 * Base component whose transform_ property looks up the Transform on first read and then reuses
 * it.
 */
using UnityEngine;

public class CachedMonoBehaviour : MonoBehaviour {

    private Transform cachedTransform;
    public Transform transform_
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = GetComponent<Transform>();
            }
            return cachedTransform;
        }
    }
}
