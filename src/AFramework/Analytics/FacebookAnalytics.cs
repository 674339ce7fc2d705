/*
 * Sends app activations and named events to the Facebook SDK through the IAnalytic interface. When
 * the SDK is not yet initialized, it starts initialization and activates the app once that
 * finishes.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace AFramework.Analytics
{
    public class FacebookAnalytics : IAnalytic
    {
        public void Init()
        {
            if (FB.IsInitialized)
                FB.ActivateApp();
            else
            {
                FB.Init(() => FB.ActivateApp());
            }
        }

        public void TrackEvent(string eventName)
        {
            FB.LogAppEvent(eventName);
        }

        public void TrackEvent(string eventName, Dictionary<string, object> parameters)
        {
            // Passes a null value amount, so the event is logged with its parameters but no
            // numeric value.
            FB.LogAppEvent(eventName, new float?(), parameters);
        }

        /// <summary>
        /// Only a resume (Paused false) re-activates the app; a pause returns without logging
        /// anything.
        /// </summary>
        public void ApplicationOnPause(bool Paused)
        {
            if (Paused)
                return;
            if (FB.IsInitialized)
                FB.ActivateApp();
            else
            {
                FB.Init(() => FB.ActivateApp());
            }
        }
    }
}
