/*
 * Drives a beam skill that grows forward from startPoint each frame, stretching the middle sprite
 * and resizing the BoxCollider2D to match, then sweeps a box along the beam to affect whatever it
 * touches. StartSkill must run before Update, since it caches the sprite radii, collider and
 * renderer that UpdateImage uses, and it resets the length and hit state so a pooled beam can be
 * reused. Ki blasts on the beam are destroyed, an opposing beam may start a clash in which each
 * beam feeds its push speed to the other, and opponent hitboxes take five spaced hits and then a
 * final hit that freezes the beam.
 */
using UnityEngine;
using PathologicalGames;


//	Kamehameha貫通ビームウェーブ用属性
public class Kameha : BaseSkill
{
	//	各種パラメータ
	public	float	moveSpeed = 1.0f;   //  ビームが伸びる基本の速さ
	public  float	height;	//	ビームの太さ（当たり判定の高さ）


	private float kamehaDirection = 1.0f; //	ビームの向き（1 または -1）
	private Vector2	offset = new Vector2( 0.0f, 0.0f );  //	Textureに使うオフセット
	private Vector2	mainTextureScale = new Vector2( 1.0f, 1.0f );  //	中間スプライトのテクスチャスケール
		//	ビームスプライトの各ノード
	public	Transform	startPoint;							//	ビームの始まる地点
	public	Transform	midPoint;							//	ビームの中間
	public	Transform	endPoint;							//	ビームの最後の地点

	
	private Transform t;	//	transformのキャッシュ
	private float startRadius;			//	startPointのスプライト幅の4分の1
	private float pushSpeed;			//	ビームが伸びる速さ（OwnerPushSpeedで加算される）
	private float opponentPushSpeed;	//	相手のビームに押し返される速さ（毎フレーム0に戻る）
	private float midRadius;			//	midPointのスプライト幅の4分の1
	private float endRadius;			//	endPointのスプライト幅の4分の1
	private float beamLength;			//	現在のビームの長さ
	private bool isClashChecked;		//	相手のビームとのぶつかり合い判定を済ませたか
	private bool isClashing;			//	相手のビームとぶつかり合っている状態
	private bool isFinished;			//	最後の一撃を与えて終了した状態
	private BoxCollider2D boxCollider;	//	当たり判定を表現する四角形
	private PathologicalGames.SpawnPool group;
	private HitData hitData_kameha;					//	連続ヒット用のHitData（ULTIMATE_MOVE_1）
	private HitData hitData_skill;						//  最後の一撃用のHitData（ULTIMATE_MOVE_0）
	private int hitCount;							//	ビームのヒット数
	private float lastHitTime;			//	最後にヒットした時刻
	private SpriteRenderer midRenderer;		//	midPointのSpriteRenderer
	//Start function of monobehavior
	void Start()
	{
		t = transform;
	}
	
	//Update function of monobehavior
	void Update()
	{
		if ( isFinished )
		{
	        return;
		}
		
		UpdateImage();
		
		CheckHits();
	}
	//Listener function on used item
	private void OnSpawned( SpawnPool group_ )
	{
		group = group_;
	}
	//	ビームの向きの線上に相手のヒットボックスがあるかどうか
	public override bool CanHitOpponent()
	{
		// この構文は自分のいるいないに関わらず1度の構文でHitLine上にいるすべてのオブジェクトを調べ上げます
		RaycastHit2D[] 	hits_;
		// The box is centred 1000 units ahead and is 2000 long, so it covers the line from
		// startPoint to 2000 units out along the beam's direction.
		Vector3 		dir_ 	= startPoint.right * kamehaDirection;
		Vector3 		src_ 	= startPoint.position;
		Vector3			endPoint_ = src_ + dir_*1000.0f;
		Vector2			length_ = new Vector2(1000.0f * 2, height);
		hits_ = Physics2D.BoxCastAll(endPoint_, length_ , startPoint.eulerAngles.z, Vector2.zero, 0.0f, targetMask );
		
		int numberOfHits_ = hits_.Length;
		if( numberOfHits_ > 0 )
		{
			
			for( int i = 0; i < numberOfHits_; ++i )
			{
				// Returns true on the first hit that belongs to neither this beam nor another ki
				// object and carries a HitboxArea.
				if(hits_[i].transform.Equals(t))
				{
					continue;
				}
				if(hits_[i].collider.CompareTag("KI_BLAST"))
				{
					continue;
				}
				
				if(hits_[i].collider.CompareTag("KI_BEAM"))
					continue;
				
				HitboxArea hitbox_ = hits_[i].collider.GetComponent<HitboxArea>();
				if( hitbox_ != null )
				{

					return true;
				}
			}
		}


		return false;
	}

	//	push speed override function
	public override void OpponentPushSpeed(float speed)
	{
		opponentPushSpeed = speed;
	}

	//	自分側の押し込む速さを加算する
	public override void OwnerPushSpeed(float speed)
	{
		pushSpeed += speed;
	}
	//Skill launch use function ( start skill )
	public override void StartSkill(BaseCharacter _owner)
	{
		base.StartSkill(_owner);
		//技の判定取得
		hitData_skill = owner.GetHitData( HitDataIndexName.ULTIMATE_MOVE_0 );
		hitData_kameha = owner.GetHitData( HitDataIndexName.ULTIMATE_MOVE_1 );
		// Only runs the first time, so a pooled beam keeps its cached radii, renderer and collider
		// across later uses.
		if ( boxCollider == null )
		{
			midRenderer = midPoint.GetComponent<SpriteRenderer>();
			//左の玉の半径
			startRadius = startPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x/4.0f;
			//中間の半径
			midRadius = midPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x/4.0f;
			//右の玉の半径
			endRadius = endPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x/4.0f;
			boxCollider = GetComponent<BoxCollider2D>();
		}

		//ビームが伸びる速さ
		pushSpeed = moveSpeed;
		opponentPushSpeed = 0.0f;
		lastHitTime = 0.0f;

		hitCount = 0;
		isFinished = false;
		isClashing = false;
		isClashChecked = false;

		// Both speeds are reset above before the beam shrinks back, so earlier clashes don't carry
		// over.
		ResetBeam();
	}

	//	ビームを最小の長さに戻す
	private void ResetBeam()
	{
		// A scale of exactly zero counts as facing left.
		kamehaDirection = transform.localScale.x > 0 ? 1 : -1;

        // The shortest beam is just the two end pieces touching, and UpdateImage ends the skill if
        // pushing brings it below this.
        beamLength = startRadius + endRadius;

		endPoint.position = startPoint.position + startPoint.right*kamehaDirection*beamLength;

		// The collider's width is the beam length and its x offset is half that, so the box starts
		// at the local origin and runs along local x.
		var box = boxCollider.size;
		box.x = beamLength;
		boxCollider.size = box;
		box.y = 0.0f;
		box.x = box.x/2.0f;
		boxCollider.offset = box;



		var midScale = midPoint.localScale;
		midScale.x = 1.0f;
		midPoint.localScale = midScale;
	}

	//	ビームの長さと見た目を更新する
	private void UpdateImage()
	{
		Vector3 dir_ = startPoint.right * kamehaDirection;
		// Net growth per frame, e.g. pushSpeed 3 against a push-back of 1 over 0.5 s adds 1 unit;
		// a stronger opponent makes the beam shrink.
		beamLength += (pushSpeed - opponentPushSpeed) * Time.deltaTime;

		endPoint.position = startPoint.position + dir_ * (beamLength - 1.0f);

		var box = boxCollider.size;
		box.x = beamLength;
		boxCollider.size = box;
		box.y = 0.0f;
		box.x = box.x/2.0f;
		boxCollider.offset = box;

		var midScale = midPoint.localScale;
		// The middle sprite is stretched to fill what is left between the end pieces. Example:
		// length 10, radii 1 and 1, midRadius 2 gives scale 4.
		midScale.x = (beamLength - startRadius - endRadius) / midRadius;
		midPoint.localScale = midScale;

		// Matching the texture scale to the stretch keeps the texture's proportions instead of
		// smearing it along the beam.
		mainTextureScale.x = midScale.x;
		midRenderer.material.mainTextureScale = mainTextureScale;
		offset.x = Time.time * -5.0f;

		//	押し返しは毎フレーム受け直す
		opponentPushSpeed = 0.0f;

		//	押し返されて最小の長さを下回ったら終了
		if ( beamLength < startRadius + endRadius )
		{
			SuperSkillReloadParam param_ = new SuperSkillReloadParam(true, true, true);
			owner.currentState.ReloadState(param_);
		}
	}

	//	ビーム上の当たり判定
	private void CheckHits()
	{
		// Uses the end position set by UpdateImage this frame, which is why Update calls
		// UpdateImage first.
		Vector3 center_ = (startPoint.position + endPoint.position) / 2.0f;
		float length_ = Vector3.Distance(startPoint.position, endPoint.position);
		Vector2 size_ = new Vector2(length_, height);
		RaycastHit2D[] hits_ = Physics2D.BoxCastAll(center_, size_, startPoint.eulerAngles.z, Vector2.zero, 0.0f, targetMask);

		int numberOfHits_ = hits_.Length;
		if( numberOfHits_ > 0 )
		{
			for( int i = 0; i < numberOfHits_; ++i )
			{
				if(hits_[i].transform.Equals(t))
				{
					continue;
				}

				//	球はかき消す
				if(hits_[i].collider.CompareTag("KI_BLAST"))
				{
					hits_[i].collider.GetComponent<BaseSkill>().GetDestroy();
				}
				else
				{
					//	相手のビームとのぶつかり合い
					if(hits_[i].collider.CompareTag("KI_BEAM"))
					{
						BaseSkill beam_ = hits_[i].collider.GetComponent<BaseSkill>();
						if( beam_ != null )
						{
							// The clash test runs once per skill: the first opposing beam met
							// decides isClashing for good.
							if( isClashChecked )
							{
								if( isClashing )
								{
									// While clashing, each frame this beam pushes the other back
									// with its own speed and skips dealing damage.
									beam_.OpponentPushSpeed(pushSpeed);
									break;
								}
							}
							else
							{
								isClashChecked = true;
								// A clash starts only if both beams have an opponent hitbox
								// somewhere on their line.
								if( beam_.CanHitOpponent() && CanHitOpponent() )
								{
									isClashing = true;
									beam_.OpponentPushSpeed(pushSpeed);
									SuperSkillReloadParam clashParam_ = new SuperSkillReloadParam(false, true, false);
									owner.currentState.ReloadState(clashParam_);
									break;
								}
							}
						}
					}

					// Reached for any hit that isn't a ki blast, including an opposing beam that
					// didn't lead into a clash.
					HitboxArea hitbox_ = hits_[i].collider.GetComponent<HitboxArea>();
					if( hitbox_ != null )
					{
						// hitCount is shared by all targets, so five hits in total come before the
						// final one.
						if( hitCount < 5 )
						{
							//	一定間隔で連続ヒット
							if( Time.time - lastHitTime > 0.15f )
							{
								hitCount++;
								lastHitTime = Time.time;
								hitbox_.parent.OnGetHit( hitData_kameha, hits_[i].point );
								Transform hitEffect_ = owner.effectSpam.SpawnPrefab( hitData_kameha.hitFx );
								hitEffect_.position = hits_[i].point;
							}
						}
						else
						{
							//	最後の一撃
							isFinished = true;
							hitbox_.parent.OnGetHit( hitData_skill, hits_[i].point );
							Transform lastEffect_ = owner.effectSpam.SpawnPrefab( hitData_skill.hitFx );
							lastEffect_.position = hits_[i].point;
							SuperSkillReloadParam endParam_ = new SuperSkillReloadParam(true, false, false);
							owner.currentState.ReloadState(endParam_);
							break;
						}
					}
				}
			}
		}
	}
}
