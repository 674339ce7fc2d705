// Stands in for UnityEngine.Camera: an orthographic camera's size; nothing is drawn.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled, active camera tagged MainCamera, else the first such camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in FindObjectsOfType(typeof(Camera)))
                {
                    if (!camera.enabled || !camera.gameObject.activeInHierarchy)
                        continue;
                    if (camera.CompareTag("MainCamera"))
                        return camera;
                    if (first == null)
                        first = camera;
                }
                return first;
            }
        }
    }
}
