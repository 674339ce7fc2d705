/*
 * Moves a pooled ki blast along its right vector each frame and raycasts the distance it is about
 * to cover before moving, so it can't pass through a target between frames. Any hit ends the
 * blast: another ki blast is cancelled along with it, a hitbox owner takes damage, and the pool
 * despawn then spawns an explosion. Blasts that time out after lifeTime are despawned without one,
 * because OnSpawned clears isFired.
 */
using UnityEngine;
using PathologicalGames;

//	球のスキル属性
public class KiBlast : BaseSkill
{

	//	球放たれる時、どのくらいのスピードになるか
	public	float	moveSpeed = 500.0f;
	//	球の飛ぶ時間
	//			これを超えたら自動的に削除
	public	float	lifeTime = 5.0f;
	
	private Transform t;
	private bool isFired = false;
	private HitData hitData;
	//Monobehavior Start function
	void Start()
	{
		t = transform;
	}
	//	技の判定を取得する
	public override void StartSkill( BaseCharacter owner_ )
	{
		base.StartSkill(owner_);
		// The hit data and owner stored here are used for damage and for the explosion in
		// OnDespawned, so this must run before the blast hits anything.
		hitData = owner.GetHitData( HitDataIndexName.NORMAL_MOVE );
	}
	//	プールから出されたときに状態を戻す
	private void OnSpawned( SpawnPool group_ )
	{
		isFired = false;
		//	lifeTime後に自動でプールへ戻す
		group_.Despawn( transform, lifeTime );
	}
	//	プールへ戻されたとき、何かに当たっていれば爆発を出す
	private void OnDespawned( SpawnPool group_ )
	{
		if( isFired )
		{
			//	爆発アニメーション
			Transform endEffectObject = owner.effectSpam.SpawnPrefab( hitData.hitFx );
			endEffectObject.position = t.position;
		}
	}
	public override void GetDestroy()
	{
		//	球をプールへ戻す
		owner.effectSpam.DespawnPrefab(transform);
	}
	/// <summary>
	/// At moveSpeed 500 and a 0.02 s frame, the step is 10 units, and that whole span is raycast
	/// before the move.
	/// </summary>
	void Update()
	{
		// 球の移動量
		Vector3 step_ = t.right * moveSpeed * Time.deltaTime;
		// 当たり判定
		CalcCollider( step_ );
		//	球の視覚と位置情報の更新
		t.position += step_;
	}
	
	// 球の速度のうち、sizeで指定されている時間での移動を１回辺りの当たり判定とする
	private void CalcCollider( Vector2 size_ )
	{
		//	進行方向へRaycastし、なにかに当たっていればhit_に入る
		RaycastHit2D hit_ = Physics2D.Raycast( t.position, t.right, size_.magnitude, targetMask.value );
		
		if( hit_ )
		{
			// Setting this before despawning makes OnDespawned spawn the explosion at the impact.
			isFired = true;

			//	球同士なら相手を消し、自分も消える
			if( hit_.collider.CompareTag( "KI_BLAST" ) )
			{
				// Two blasts cancel each other without dealing damage.
				hit_.collider.GetComponent<BaseSkill>().GetDestroy();
				owner.effectSpam.DespawnPrefab(t);
				return;
			}
			
			HitboxArea hitbox_ = hit_.collider.GetComponent<HitboxArea>();
			if( hitbox_ != null )
			{
				//	ヒットボックスの持ち主にダメージを与える
				hitbox_.parent.OnGetHit( hitData, t.position );
			}
			
			// Objects in the mask that have no hitbox also stop the blast.
			owner.effectSpam.DespawnPrefab(t);
		}
	}
}
