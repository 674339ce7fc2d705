/*
 * Starts the injection detector when the object starts and shows the global cheat mask once
 * injection is reported.
 */
using UnityEngine;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;

public class DetectCheat : MonoBehaviour {

	// Use this for initialization
	void Start () {
		InjectionDetector.StartDetection (OnInjectionDetected);
	}

     void OnInjectionDetected()
    {
        SingletonMono<GlobalGUI>.I.cheatMask.SetActive(true);
    }
}
