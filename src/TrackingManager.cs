/*
 * Singleton that fans analytics events out to every registered IAnalytic backend. Start registers
 * the backends and initializes each one, so events tracked before Start reach none. Overloads
 * forward an event with no parameters, with a parameter dictionary or with a single key/value
 * pair, and pause changes are forwarded too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AFramework;
using AFramework.Analytics;

public class TrackingManager: SingletonMono<TrackingManager>
{
    private List<IAnalytic> AnalyticList = new List<IAnalytic>();
    
    void Start()
    {
        AnalyticList.Add(new FacebookAnalytics());

        foreach (var analytic in AnalyticList)
        {
            analytic.Init();
        }
    }

    public void TrackEvent(string eventName)
    {
        foreach (var analytic in AnalyticList)
        {
            analytic.TrackEvent(eventName);
        }
    }

    public void TrackEvent(string eventName, Dictionary<string, object> parameters)
    {
        foreach (var analytic in AnalyticList)
        {
            analytic.TrackEvent(eventName, parameters);
        }
    }
    
    public void TrackEvent(string eventName, string Key, string value)
    {
        // Wraps the single pair in a new dictionary so it goes through the dictionary overload.
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters[Key] = value;
        TrackEvent(eventName, parameters);
    }
    
    void OnApplicationQuit()
    {
        Debug.LogError("TrackingManager: Add tracking OnApplicationQuit");
    }

    void OnApplicationPause(bool pauseStatus)
    {
        foreach (var analytic in AnalyticList)
        {
            analytic.ApplicationOnPause(pauseStatus);
        }
    }
}
