/*
 * Base fighter component that subclasses extend through empty virtual hooks for setup, hits,
 * death, win, pause and AI alerts. It holds the opponent link, the animator, effect, audio and
 * movement helpers, and an array of per-power-level CharacterInfo entries selected by PowerLevel,
 * which GetHitData searches for hit definitions. HP and KI are kept in anti-cheat obscured types,
 * and their setters push each change to the hub display. HP at or below zero goes through OnDead
 * instead.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

	[RequireComponent (typeof (SpineAnimator))]
	public class BaseCharacter : MonoBehaviour {
		[HideInInspector]
		public BaseCharacter _opponent;
		public LayerMask opMask;

		[HideInInspector]
		public bool canBeAtkCombo = true;

		[HideInInspector]
		public SpineAnimator animator ;
		[HideInInspector]
		public FighterEffectSpam effectSpam ;
		[HideInInspector]
		public GhostEffect ghostEffect;
		[HideInInspector]
		public AudioHandle audioHandle;

		[HideInInspector]
		public FighterMoveController2D moveHandler;
		protected CharacterInfo[] PowerInfos;
		protected int PowerLevel;
		protected Transform BodyTransform;
		[HideInInspector]
		public Transform _trans;
		protected Transform EffectTransform;


		[HideInInspector]
		public bool isFacingRight;

		[HideInInspector]
		public bool canBeDashAtk;
		[HideInInspector]
		public bool canCounterAtk;

		protected bool Dead;

		public BasicState currentState;

		protected bool InTraining;
		protected bool IsActive;

		public CharacterInfo currentPowerData
		{   
			get{
				return PowerInfos[PowerLevel];
			}
		}

		public CharacterInfo previousPowerData
		{   
			get{
				// Valid only from PowerLevel 1 upward; at level 0 this indexes -1 and throws.
				return PowerInfos[PowerLevel - 1];
			}
		}

		public bool isMaxPowerLevel
		{
			get{
				// With three entries, for example, the maximum is reached at PowerLevel 2.
				return PowerLevel == (PowerInfos.Length - 1);
			}
		}

		public bool showPowerAura
		{   
			get{
				return PowerLevel > 0;
			}
		}

		public bool isDead{
			get
			{
				return Dead;
			}
		}

		public StateID stateID{
			get
			{
				return this.currentState.ID;
			}
		}

		public bool isTraining{
			get
			{
				return InTraining;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt HP{
			get{
				return CurrentHP;
			}
			set{
				CurrentHP = value;
				// Each assignment at or below zero calls OnDead, not only the first. Otherwise the
				// float casts give a ratio, so 50 of 200 shows 0.25 rather than the 0 that integer
				// division would give.
				if(CurrentHP <=0){
					OnDead();
				}else{
					hub.SetHp (((float)CurrentHP) / ((float)MaxHP));
				}
			}
		}

		public virtual void Reborn(){
			// Integer division rounds down, so 101 gives 50. With MaxHP 1 the result is 0, so
			// OnDead runs, and Dead is then cleared by the next line.
			HP = MaxHP/2 ;
			Dead = false;
		}


		private ObscuredFloat CurrentKI = 0;
		public ObscuredFloat KI{
			get{
				return CurrentKI;
			}
			set{
				CurrentKI = value;
				hub.SetKi(CurrentKI);
			}
		}

		[HideInInspector]
		public Hub hub;
		protected ObscuredInt MaxHP;
		private  ObscuredInt CurrentHP;
		protected ObscuredFloat MaxKI;
		protected ObscuredInt BaseAttack;
		protected ObscuredInt defense;

		protected HitDataIndexName CurrentHitDataIndex;

		#region SETUP

		/// <summary>
		/// Inits the fighter.
		/// </summary>
		/// <param name="_lvPowerInfo">LvPower info.</param>
		public virtual void InitFighter (CharacterInfo[] _lvPowerInfo)
		{
		}


		public virtual void StartFight () {
		}
		#endregion

		public virtual void PlayAnimation(string animName) {
			animator.Play (animName);
		}

		public virtual void PlaySound(SoundIndex sound) {
			audioHandle.PlaySound (sound);
		}

		public virtual void OnGetHit(HitData hit, Vector3 position) {
		}

		public virtual void hitOpponent (Vector3 position) {
		}

		public virtual void OnDead() {
			Dead = true;
			hub.SetHp (0);
		}

		public virtual void OnWin() {
		}

		public virtual void OnPause(){
		}

		public virtual void OnResume(){
		}

		public void SetHitDataIndex(HitDataIndexName index) {
			CurrentHitDataIndex = index;
		}

		public HitData GetHitData(HitDataIndexName index) {
			int size = this.currentPowerData.hitDataList.Length;
			for (int i = 0; i < size; i++) {
				// Linear scan of the current level's list: the first matching index wins, and null
				// means no entry, which callers must handle.
				if (this.currentPowerData.hitDataList [i].index == index) {
					return this.currentPowerData.hitDataList [i];
				}
			}
			return null;
		}

		public virtual void AlertAI(StateID stateID){
		}

		public virtual void AlertUltimateMove(){
		}

	}
