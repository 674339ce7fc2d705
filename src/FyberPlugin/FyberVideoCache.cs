/*
 * Static constructor runs FyberGameObject.Init before first use; ApplicationQuit passes Cache the
 * listener-unregister name.
 */
namespace FyberPlugin
{
    internal partial class FyberVideoCache
    {
        static FyberVideoCache()
        {
            FyberGameObject.Init();
        }

        public void ApplicationQuit()
        {
            Cache("unregisterOnVideoCacheListener");
        }
    }
}
