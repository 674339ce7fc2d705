/*
 * Moves a pooled projectile along its local right axis each frame. Before each move it raycasts
 * over that frame's step, so anything in the path is found before the projectile passes it. A hit
 * sets a flag so that the despawn shows the hit effect. If the lifetime runs out first, the
 * projectile despawns without the effect.
 */
using UnityEngine;
using PathologicalGames;

public class CounterKi : BaseSkill {

	#region Variable
	public float moveSpeed = 500f;
	public float lifeTime = 5f;

	private Transform _tf;
	private bool _switchCalDamage = false;
	private HitData _hitData;
	#endregion

	private void Start () {		
		_tf = transform;
	}
	private void Update () {
		// move
		Vector3 step = _tf.right * moveSpeed * Time.deltaTime;
		UpdateMoveHitBox(step);
        _tf.position = _tf.position + step;
	}

	void OnSpawned (SpawnPool pool)
	{
		_switchCalDamage = false;
		// Schedules the timed despawn on every spawn; a hit despawns it earlier through
		// UpdateMoveHitBox.
		pool.Despawn (transform, lifeTime);
	}

	void OnDespawned (SpawnPool pool)
	{
		// Only hit-ended despawns show the effect, since OnSpawned resets the flag each time.
		if (_switchCalDamage) {
			Transform fx = owner.effectSpam.SpawnPrefab (_hitData.hitFx);
			fx.position = _tf.position;
		}
	}

	#region public 

	public override void GetDestroy ()
	{
		owner.effectSpam.DespawnPrefab (transform);
	}

	public override void StartSkill (BaseCharacter owner_)
	{
		base.StartSkill (owner_);
		_hitData = owner.GetHitData (HitDataIndexName.COUNTER_ATK);
	}

	#endregion

	#region Private 
	private void UpdateMoveHitBox (Vector2 velocity) {
        // Ray length equals this frame's step, e.g. 500 * 0.02 = 10 units at 50 fps, so the ray
        // covers exactly the distance about to be moved.
        RaycastHit2D hit = Physics2D.Raycast(_tf.position, _tf.right, velocity.magnitude, targetMask);
		if (hit) {
			_switchCalDamage = true;
			// Meeting a ki blast destroys both skills and deals no damage to anyone.
			if(hit.collider.CompareTag("KI_BLAST")){
				hit.collider.GetComponent<BaseSkill>().GetDestroy();
                owner.effectSpam.DespawnPrefab(_tf);
				return;
			}
			HitboxArea hb = hit.collider.GetComponent<HitboxArea> ();
			if (hb != null) {
				hb.parent.OnGetHit (_hitData, _tf.position);
			}
			owner.effectSpam.DespawnPrefab (_tf);
		}
	}
	#endregion
}
