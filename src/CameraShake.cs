/*
 * Jitters this transform's local position and z rotation around the position captured when it is
 * enabled, while a countdown set by Shake or ShakeShort runs, then restores both.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public          float       maxShakeAmount = 0.7f;
	private 		Transform 	cachedTransform;
    private         float       shakeDuration;
    private         float       shakeAmount;

    private Vector3 originalPosition;
    void OnEnable()
    {
        // Relies on Awake having cached the transform, which Unity runs before OnEnable.
        originalPosition = cachedTransform.localPosition;
    }
	
    void Awake ()
    {
        cachedTransform = GetComponent(typeof(Transform)) as Transform;
	}

	public void Shake ()
        {
            shakeAmount = maxShakeAmount;
            shakeDuration = 0.3f;
	}

    public void ShakeShort()
    {
        shakeAmount = maxShakeAmount / 2;
        shakeDuration = 0.15f;
    }

	void Update () {
        // A paused game freezes the shake at its current offset.
        if (Time.timeScale == 0f)
            return;
        if (shakeDuration > 0)
        {
            cachedTransform.localPosition = originalPosition + Random.insideUnitSphere * shakeAmount;
            Vector3 shakeAngles = Vector3.zero;
            shakeAngles.z = Random.value * shakeAmount;
            cachedTransform.localEulerAngles = shakeAngles;
            shakeDuration -= Time.deltaTime;
            // The amplitude falls by 2 per second, so a full shake ends near 0.7 - 0.3*2 = 0.1.
            shakeAmount -= Time.deltaTime * 2f;
        }
        else
        {
            shakeDuration = 0f;
            cachedTransform.localPosition = originalPosition;
            cachedTransform.localEulerAngles = Vector3.zero;
        }
	}

}
