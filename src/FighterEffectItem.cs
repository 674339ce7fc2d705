/*
 * Pairs an effect prefab Transform with a Vector3 offset for serialization.
 */
using UnityEngine;

[System.Serializable]
public class FighterEffectItem {
	public Transform prefab;
	public Vector3 offset;
}
