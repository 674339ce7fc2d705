/*
 * A CachedMonoBehaviour subclass that adds no members of its own.
 */
using UnityEngine;

public class ViewContainerObject : CachedMonoBehaviour
{
}
