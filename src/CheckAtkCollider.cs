/*
 * Each frame while enabled, box-casts the object's BoxCollider2D area against opMask and reports
 * the contact point to the parent fighter's hitOpponent. hasHit limits this to one report per
 * enable.
 */
using UnityEngine;

public class CheckAtkCollider : MonoBehaviour {
	private BaseCharacter parent;
	public LayerMask opMask = 0;

	private BoxCollider2D boxCollider;
	private Transform cachedTransform;
	private bool hasHit;

	void Awake () {
		parent = GetComponentInParent<BaseCharacter> ();
		boxCollider = GetComponent<BoxCollider2D> ();
		cachedTransform = this.transform;
	}
		

	void OnEnable () {
		hasHit = false;
	}

	void Update () {
		OnAtkCollider ();
	}

	void OnAtkCollider () {
		if (!hasHit) {
			// Zero distance makes this an overlap test.
			RaycastHit2D hit = Physics2D.BoxCast (cachedTransform.position, boxCollider.size, cachedTransform.eulerAngles.z, Vector2.zero, 0f, opMask);
			if (hit && hit.collider != null) {
				parent.hitOpponent (hit.point);
				hasHit = true;
			}
		}
	}
}
