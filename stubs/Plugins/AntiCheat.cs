// Stands in for the Anti-Cheat Toolkit (CodeStage.AntiCheat): obscured values held plainly, ObscuredPrefs over PlayerPrefs, an injection detector that finds nothing.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        int hiddenValue;

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt { hiddenValue = value }; }

        public static implicit operator int(ObscuredInt value) { return value.hiddenValue; }

        public override string ToString() { return hiddenValue.ToString(); }
    }

    [Serializable]
    public struct ObscuredFloat
    {
        float hiddenValue;

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat { hiddenValue = value }; }

        public static implicit operator float(ObscuredFloat value) { return value.hiddenValue; }

        public override string ToString() { return hiddenValue.ToString(); }
    }

    // Stores plainly under the same key.
    public static class ObscuredPrefs
    {
        public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }

        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

        public static void Save() { PlayerPrefs.Save(); }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    public static class InjectionDetector
    {
        static Action detected;

        public static void StartDetection(Action callback)
        {
            detected = callback;
        }

        // Host/test only: reports an injection to the callback given to StartDetection, once, as the detector does.
        public static void SimulateDetection()
        {
            Action callback = detected;
            detected = null;
            if (callback != null)
                callback();
        }
    }
}
