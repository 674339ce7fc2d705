/*
 * Debug overlay that counts live Unity objects by type and by name and shows them in two scroll
 * lists. A coroutine started in Start rescans once per second. Each scan zeroes the counts kept in
 * objectInstances, tallies every object that FindObjectsOfType returns, and rebuilds
 * sortedInstances and each LeakCounter's name list in descending count order. OnGUI only reads
 * those sorted lists. It draws every type on the left and, once a type's toggle is picked, that
 * type's names and counts beside it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;

public class DetectLeaks : MonoBehaviour
{
    /// <summary>
    /// Snapshot of objectInstances sorted by total count, highest first; it stays null until the
    /// first scan ends, and until then OnGUI draws nothing.
    /// </summary>
    List<KeyValuePair<Type, LeakCounter>> sortedInstances;
    Vector2 scroll = Vector2.zero;
    /// <summary>
    /// Counters persist across scans and are zeroed rather than removed, so a type or name that
    /// disappears stays listed with 0.
    /// </summary>
    Dictionary<Type, LeakCounter> objectInstances = new Dictionary<Type, LeakCounter>();
    /// <summary>
    /// Type whose per-name breakdown is shown; only picking a toggle sets it, and nothing clears
    /// it.
    /// </summary>
    Type currentClass;
    Vector2 scrollChildren = Vector2.zero;
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(CountInstances());	
	}

    IEnumerator CountInstances()
    {
        while (true)
        {
            foreach (KeyValuePair<Type, LeakCounter> pair in objectInstances)
            {
                pair.Value.allCounters = 0;
                if (pair.Value.objectInstances != null)
                {
                    foreach (string key in pair.Value.objectInstances.Keys.ToArray())
                    {
                        pair.Value.objectInstances[key] = 0;
                    }            
                }
                pair.Value.sortedObjectInstances = null;
            }

            UnityEngine.Object[] allObjects = GameObject.FindObjectsOfType(typeof(UnityEngine.Object));
            foreach (UnityEngine.Object o in allObjects)
            {
                Type type = o.GetType();
                LeakCounter objectCounter = null;
                if (!objectInstances.TryGetValue(type, out objectCounter) || objectCounter == null)
                {
                    objectCounter = new LeakCounter();
                    objectInstances[type] = objectCounter;
                }
                objectCounter.allCounters++;

                if (objectCounter.objectInstances == null)
                {
                    objectCounter.objectInstances = new Dictionary<string, int>();
                }
                // Objects sharing a name are counted together, e.g. three objects named Enemy give
                // Enemy: 3.
                if (!objectCounter.objectInstances.ContainsKey(o.name))
                {
                    objectCounter.objectInstances.Add(o.name, 0);
                }
                objectCounter.objectInstances[o.name]++;
            }
            sortedInstances = new List<KeyValuePair<Type, LeakCounter>>(objectInstances);
            sortedInstances.Sort((KeyValuePair<Type, LeakCounter> firstPair, KeyValuePair<Type, LeakCounter> nextPair) =>
            {
                // Arguments are compared in reverse, so larger totals sort first.
                return nextPair.Value.allCounters.CompareTo(firstPair.Value.allCounters);
            }
            );
            foreach (KeyValuePair<Type, LeakCounter> pair in objectInstances)
            {
                pair.Value.sortedObjectInstances = new List<KeyValuePair<string, int>>(pair.Value.objectInstances);
                pair.Value.sortedObjectInstances.Sort((KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair) =>
                {
                    return nextPair.Value.CompareTo(firstPair.Value);
                }
                );
            }

            // Waiting one second between scans limits how often the full object search runs.
            yield return new WaitForSeconds(1f);
        }
    }

    private void OnGUI()
    {
        if (sortedInstances == null)
        {
            return;
        }
        GUILayout.BeginHorizontal();
        scroll = GUILayout.BeginScrollView(scroll, false, true,
        GUIStyle.none, GUI.skin.verticalScrollbar,
        GUI.skin.box);
        foreach (KeyValuePair<Type, LeakCounter> pair in sortedInstances)
        {
            GUILayout.BeginHorizontal();
            // The toggle is checked for the selected type; clicking an unchecked one selects it,
            // while unchecking the current one leaves currentClass unchanged.
            if (GUILayout.Toggle(currentClass == pair.Key, "", GUILayout.Width(18f)))
            {
                currentClass = pair.Key;
            }
            GUILayout.Label(pair.Key.ToString() + ": ", GUILayout.Width(200f));
            GUILayout.Label("" + pair.Value.allCounters, GUILayout.Width(40f));
            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();
        if (currentClass != null)
        {
            LeakCounter leakCounter = null;
            // Skips the detail list when the selected type has no sorted data yet.
            if (!objectInstances.TryGetValue(currentClass, out leakCounter) || leakCounter == null || leakCounter.sortedObjectInstances == null)
            {
                return;
            }
            scrollChildren = GUILayout.BeginScrollView(scrollChildren, false, true,
            GUIStyle.none, GUI.skin.verticalScrollbar,
            GUI.skin.box);
            foreach (KeyValuePair<string, int> pair in leakCounter.sortedObjectInstances)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(pair.Key + ": ", GUILayout.Width(200f));
                GUILayout.Label("" + pair.Value, GUILayout.Width(40f));
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }
}
