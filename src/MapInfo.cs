using UnityEngine;

/// <summary>
/// Stage bounds in world units, on the object tagged "MAP".
/// </summary>
public class MapInfo : MonoBehaviour
{
    public float ground;
    public float sky;
    public float left;
    public float right;
}
