/*
 * Sets the icon's local x to 125 times the screen's aspect ratio once, at start.
 */
using UnityEngine;

public class MenuIcon : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The float cast keeps the fraction: 1920x1080 gives 1.78, so x is about 222.
        float ratio = (float) Screen.width / Screen.height;
        Vector3 pos = transform.localPosition;
        pos.x = ratio * 125;
        transform.localPosition = pos;
    }
}
