using System.Collections.Generic;

namespace AFramework.Analytics
{
    /// <summary>
    /// One analytics backend; TrackingManager forwards every call to each one it holds.
    /// </summary>
    public interface IAnalytic
    {
        void Init();

        void TrackEvent(string eventName);

        void TrackEvent(string eventName, Dictionary<string, object> parameters);

        void ApplicationOnPause(bool Paused);
    }
}
