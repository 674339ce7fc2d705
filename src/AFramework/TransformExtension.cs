using UnityEngine;

namespace AFramework
{
    public static class TransformExtension
    {
        /// <summary>
        /// Depth-first search of every descendant by name; null when none matches.
        /// </summary>
        public static Transform FindDeepChild(this Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == name)
                    return child;
                Transform result = child.FindDeepChild(name);
                if (result != null)
                    return result;
            }
            return null;
        }
    }
}
