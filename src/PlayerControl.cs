/*
 * Drives the player's fighter by running its states one at a time and resolving hits in both
 * directions. InitFighter reads the game mode, binds the HUD, then runs Setup to cache components.
 * It then runs CreateState, which builds every state object, applies power stats through
 * LoadLevelPower and leaves a NullState until StartFight switches to idle. Each frame Update polls
 * input, then executes the current state and checks its transition. Outgoing hits go through
 * hitOpponent to the opponent's OnGetHit. Incoming hits are routed by type either to a reload of
 * the current state or to a hit state after damage, and each state change notifies the opponent's
 * AI.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerControl : BaseCharacter
{
    [HideInInspector]
    public PlayerInput inputCtr;

    #region State
    public PlayerIdleState idleState;
    public PlayerMoveState moveState;
    public PlayerAtkComboState[] atkComboState;
    public PlayerDashState dashState;
    public PlayerBlockState blockState;
    public PlayerCounterState counterState;
    public PlayerChargeEnergyState chargeEnergyState;
    public PlayerNormalMoveState normalMoveState;
    public PlayerUltimateMoveState ultimateMoveState;
    public PlayerSuperMoveState superMoveState;
    public PlayerHitNormalState hitNormalState;
    public PlayerHitHardState hitHardState;
    public PlayerDeadState deadState;
    public PlayerWinState winState;
    #endregion

    #region Init_Properties
    public override void InitFighter(CharacterInfo[] _lvPowerInfo)
    {
        // InTraining makes ProcessHitLogic return early, so HP is not reduced in training mode
        // while hit reactions still play.
        InTraining = (SingletonMono<GameManager>.I.gameMode == GameMode.TRANING);
        PowerInfos = _lvPowerInfo;
        hub = SingletonMono<InGameGUI>.I.p1Hub;
        // Setup must run before CreateState, because LoadLevelPower calls ChangeSkin on the
        // animator and LoadData registers prefabs with effectSpam, and both are fetched in Setup.
        Setup();
        CreateState();
    }

    public override void OnResume()
    {
        audioHandle.ResumeSound(SoundIndex.KI_CHARGE_LOOP);
    }

    /// <summary>
    /// Set The right side
    /// </summary>
    public void ForceFacingEnemy()
    {
        Vector3 facingDirection;
        if (_opponent._trans.position.x > _trans.position.x)
        {
            BodyTransform.localScale = new Vector3(1f, 1f, 1f);
            // Subtracting in this order keeps the x component non-negative, and the -1 x scale
            // does the mirroring; e.g. opponent at (-4,3) and player at (0,0) gives (4,-3),
            // normalised to (0.8,-0.6).
            facingDirection = _opponent._trans.position - _trans.position;
        }
        else
        {
            BodyTransform.localScale = new Vector3(-1f, 1f, 1f);
            facingDirection = _trans.position - _opponent._trans.position;
        }

        facingDirection.Normalize();
        BodyTransform.right = facingDirection;
    }
    public void LoadLevelPower()
    {
        ChangeSkin(currentPowerData.animatorController);
        MaxKI = currentPowerData.maxKI;
        // KI starts at MaxKI / 2 unless BoostKi is set, in which case it starts full; e.g. MaxKI
        // 100 gives 50 or 100.
        KI = (!SingletonMono<GameManager>.I.BoostKi) ? MaxKI / 2 : MaxKI / 1;
        // The cast truncates the boosted value; e.g. maxHP 333 with BoostHp gives 499.5, stored as
        // 499.
        MaxHP = (int)(currentPowerData.maxHP * ((!SingletonMono<GameManager>.I.BoostHp) ? 1f : 1.5f));
        HP = MaxHP;
        // Survival carries HP over from the last fight when the stored value is above zero. The
        // stored value already holds any BoostHp.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && SingletonMono<GameManager>.I.currentHP > 0)
        {
            HP = SingletonMono<GameManager>.I.currentHP;

        }
        defense = currentPowerData.def;
        LoadData();
    }

    private void LoadData()
    {
        idleState.LoadData();
        moveState.LoadData();
        // The loop runs to GameConfig.MAX_ATK_COMBO while CreateState allocates 6 entries, so that
        // constant must not exceed 6.
        for (int i = 0; i < GameConfig.MAX_ATK_COMBO; i++)
            atkComboState[i].LoadData();
        dashState.LoadData();
        superMoveState.LoadData();
        counterState.LoadData();
        normalMoveState.LoadData();
        ultimateMoveState.LoadData();
        for (int i = 0, length = currentPowerData.hitDataList.Length; i < length; i++)
        {
            // Only hit entries that carry an effect prefab are registered with effectSpam.
            if (currentPowerData.hitDataList[i].hitFx != null)
            {
                effectSpam.AddNewPrefab(currentPowerData.hitDataList[i].hitFx, 1, 10);
            }
        }
    }

    private void CreateState()
    {

        idleState = new PlayerIdleState(this);
        moveState = new PlayerMoveState(this);
        atkComboState = new PlayerAtkComboState[6];
        // Each combo state receives its own index i, from 0 to MAX_ATK_COMBO - 1.
        for (int i = 0; i < GameConfig.MAX_ATK_COMBO; i++)
            atkComboState[i] = new PlayerAtkComboState(this, i);
        dashState = new PlayerDashState(this);
        blockState = new PlayerBlockState(this);
        counterState = new PlayerCounterState(this);
        chargeEnergyState = new PlayerChargeEnergyState(this);
        normalMoveState = new PlayerNormalMoveState(this);
        ultimateMoveState = new PlayerUltimateMoveState(this);
        superMoveState = new PlayerSuperMoveState(this);
        hitNormalState = new PlayerHitNormalState(this);
        hitHardState = new PlayerHitHardState(this);
        deadState = new PlayerDeadState(this);
        winState = new PlayerWinState(this);
        // LoadLevelPower needs every state object to exist because LoadData calls into them. The
        // NullState that follows keeps the fighter inert until StartFight.
        LoadLevelPower();
        currentState = new NullState();
    }

    #endregion
    public void StopFacingEnemy()
    {
        BodyTransform.right = Vector3.right;
    }

    public void ResetFacingRight()
    {
        BodyTransform.right = Vector3.right;
    }

    public void AddKi()
    {
        KI += 1423;
    }

    

    public void PowerUpLevel()
    {
        PowerLevel++;

        // At the last level the increment is undone and the method returns without touching stats;
        // e.g. with 3 infos, level 2 becomes 3 and then goes back to 2.
        if (PowerLevel >= PowerInfos.Length)
        {
            PowerLevel = PowerInfos.Length - 1;
            return;
        }
        // The skin is reloaded only when the animator controller name differs between the previous
        // and current power data.
        if (!previousPowerData.animatorController.Equals(currentPowerData.animatorController))
        {
            ChangeSkin(currentPowerData.animatorController);
        }
        MaxKI = currentPowerData.maxKI;

        MaxHP = (int)(currentPowerData.maxHP * ((!SingletonMono<GameManager>.I.BoostHp) ? 1f : 1.5f));
        // HP gains only the growth in MaxHP, so damage already taken carries over; e.g. maxHP 1000
        // to 1200 with HP 700 gives 900, and with BoostHp the growth is 1800 - 1500 = 300.
        HP += MaxHP - (int)(previousPowerData.maxHP * ((!SingletonMono<GameManager>.I.BoostHp) ? 1f : 1.5f));
        defense = currentPowerData.def;
        LoadData();
        audioHandle.LoadAudio(currentPowerData.soundData);
    }

    void ChangeSkin(string animName)
    {
        animator.ChangeSkin(animName);
    }

    #region Update
    void Update()
    {
        // While IsActive is true, neither input nor the state machine runs this frame.
        if (IsActive)
            return;

        // Input is updated before the state runs, so ExecuteState and CheckNextState run after
        // this frame's input update.
        inputCtr.UpdateInput();

        currentState.ExecuteState();
        currentState.CheckNextState();
    }

    public void UpdateFacingEnemy()
    {
        Vector3 facingDirection;
        if (_opponent._trans.position.x > _trans.position.x)
        {
            isFacingRight = true;
            BodyTransform.localScale = new Vector3(1f, 1f, 1f);
            // On the ground the body's right axis stays world right and only the x scale mirrors
            // it. In the air it tilts toward the opponent in the same way as ForceFacingEnemy.
            if (moveHandler.isGrounded)
                facingDirection = Vector3.right;
            else
            {
                facingDirection = _opponent._trans.position - _trans.position;
                facingDirection.Normalize();
            }
        }
        else
        {
            isFacingRight = false;
            BodyTransform.localScale = new Vector3(-1f, 1f, 1f);
            if (moveHandler.isGrounded)
                facingDirection = Vector3.right;
            else
            {
                facingDirection = _trans.position - _opponent._trans.position;
                facingDirection.Normalize();
            }
        }

        BodyTransform.right = facingDirection;
    } 
    #endregion
    void Setup()
    {
        gameObject.name = "Player_" + currentPowerData.fighterName;
        //..map varivale
        _trans = transform;
        // The body is found by child name, so a prefab without a "BODY" child leaves BodyTransform
        // null and the next line fails.
        BodyTransform = _trans.Find("BODY");
        // An empty child of BODY serves as EffectTransform. CalculatorSpawnPosition and
        // SetSpawnPosition move it to a local offset and read back its world position, so offsets
        // follow the body's scale and flip.
        GameObject effectCenter = new GameObject();
        effectCenter.transform.SetParent(BodyTransform);
        effectCenter.transform.localPosition = Vector3.zero;
        effectCenter.transform.localScale = Vector3.one;
        EffectTransform = effectCenter.transform;
        effectSpam = GetComponent<FighterEffectSpam>();
        effectSpam.Init();

        audioHandle = GetComponent<AudioHandle>();
        audioHandle.InitAudio(currentPowerData.soundData);

        ghostEffect = GetComponentInChildren<GhostEffect>();

        animator = GetComponent<SpineAnimator>();

        moveHandler = GetComponent<FighterMoveController2D>();

        inputCtr = new PlayerInput();

        BodyTransform.Find("SPRITE").GetComponent<Transform>().localScale = new Vector3(GameConfig.RESKIN_CONFIG_SPRITE_SCALE, GameConfig.RESKIN_CONFIG_SPRITE_SCALE, 1f);
        Vector3 scale = BodyTransform.localScale;
        // Each axis keeps its sign and takes RESKIN_CONFIG_BODY_SCALE as its magnitude; e.g. scale
        // (-1,1,1) with 0.8 gives (-0.8,0.8,1). A zero x or y scale would divide by zero.
        BodyTransform.localScale = new Vector3((scale.x / Mathf.Abs(scale.x)) * GameConfig.RESKIN_CONFIG_BODY_SCALE, (scale.y / Mathf.Abs(scale.y)) * GameConfig.RESKIN_CONFIG_BODY_SCALE, scale.z);
    }

    public void ForceChangeState(BasicState nextState)
    {
        // Once Dead is set no state change happens. OnDead switches to deadState before calling
        // base.OnDead.
        if (Dead)
            return;
        currentState.ExitState();
        currentState = nextState;
        currentState.EnterState();
        // The opponent's AI is told the new state's ID only after EnterState has run.
        _opponent.AlertAI(currentState.ID);
    }

    public void ChangeState(BasicState nextState)
    {
        if (Dead)
            return;
        currentState.ExitState();
        currentState = nextState;
        currentState.EnterState();
        _opponent.AlertAI(currentState.ID);
    }

    public Vector3 CalculatorSpawnPosition(Vector3 offset)
    {
        EffectTransform.localPosition = offset;
        return EffectTransform.position;
    }

    public Vector3 SetSpawnPosition(Vector3 offset)
    {
        EffectTransform.localPosition = offset;
        return EffectTransform.position;
    }

    public override void OnGetHit(HitData hit, Vector3 position)
    {
        switch (hit.hitType)
        {
            case HitType.Normal:
                {
                    OnNormalHit(hit, position);
                }
                break;
            case HitType.Hard:
                {
                    OnHardHit(hit, position);
                }
                break;
            case HitType.Broken:
                {
                    OnBrokenHit(hit, position);
                }
                break;
        }

        // The camera shakes for any hit whose direction is not None, after the hit-type handler
        // has run.
        if (hit.hitDirection != HitDirection.None)
            SingletonMono<CameraFxHandle>.I.ShakeShort();
    }

    public Vector3 GetAtkDirection()
    {
        if (moveHandler.isGrounded)
        {
            if (isFacingRight)
                return _trans.right;
            else
                return -_trans.right;
        }
        else
            return (_opponent._trans.position - _trans.position).normalized;
    }

    public Vector3 ComputeAtkDirectionAlt()
    {
        if (moveHandler.isGrounded)
        {
            if (isFacingRight)
                return _trans.right;
            else
                return -_trans.right;
        }
        else
            return (_opponent._trans.position - _trans.position).normalized;
    }

    public Vector3 GetOpDirection()
    {
        return (_opponent._trans.position - _trans.position).normalized;
    }

    public Vector3 GetDirectionToOpponent()
    {
        return (_opponent._trans.position - _trans.position).normalized;
    }

    public override void hitOpponent(Vector3 position)
    {
        // A super move that lands while the opponent is in a combo attack is dropped entirely: no
        // effect, no sound and no damage.
        if (stateID == StateID.SuperMoveStateID && _opponent.stateID == StateID.AtkComboStateID)
            return;
        HitData hitData = GetHitData(CurrentHitDataIndex);
        // When the opponent can counter this hit, nothing plays here, but the hit data is still
        // passed to the opponent at the end.
        if (_opponent.canCounterAtk && _opponent.stateID == StateID.CounterStateID && hitData.canCounter)//Counter
        {
        }
        else if (_opponent.stateID == StateID.BlockStateID && !hitData.canBreakBlock)//Block
        {
            // A blocked combo hit reloads the current state with (false, true) and plays the block
            // effect and sound.
            AtkReloadParam param = new AtkReloadParam(false, true);
            currentState.ReloadState( param);
            if (stateID == StateID.AtkComboStateID)
            {
               
                effectSpam.SpawnBlockFX(position);
                audioHandle.PlaySound(SoundIndex.HIT_3);
            }
        }
        else
        {
            if (hitData.hitFx != null)
            {
                Transform hitFx = effectSpam.SpawnPrefab(hitData.hitFx);
                // The hit effect is placed 10 units past the contact point along the direction to
                // the opponent.
                hitFx.position = position + GetOpDirection() * 10f;
            }
            audioHandle.PlaySound(hitData.hitSound);

            if(stateID == StateID.AtkComboStateID)
            {
                AtkReloadParam param = new AtkReloadParam(true,false);
                currentState.ReloadState(param);
            }
        }

        // SUPER_ATK_PUSH reloads the current state with null whichever branch ran above.
        if (CurrentHitDataIndex == HitDataIndexName.SUPER_ATK_PUSH)
        {
            currentState.ReloadState(null);
        }
        _opponent.OnGetHit(hitData, position);
    }

    #region Hidden
    public override void OnDead()
    {
        SingletonMono<InGameManager>.I.BattleEnd(false);
        SingletonMono<InGameGUI>.I.ActEndFight(false);
        _opponent.OnWin();
        ChangeState(deadState);
        base.OnDead();
    }

    public override void OnPause()
    {
        audioHandle.PauseSound(SoundIndex.KI_CHARGE_LOOP);
    }

    private void OnNormalHit(HitData hit, Vector3 position)
    {
        // While blocking, a normal hit only reloads the block state and deals no damage.
        if (currentState.ID == StateID.BlockStateID)
        {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter)//Counter
        {
            // On a counter the opponent receives the COUNTER hit data at Vector3.zero. The effect
            // is placed one unit past the contact point toward the opponent, and the return skips
            // damage.
            HitData counterHitData = GetHitData(HitDataIndexName.COUNTER);
            _opponent.OnGetHit(counterHitData, Vector3.zero);
            currentState.ReloadState(null);
            if (counterHitData.hitFx != null)
            {
                Transform hitFx = effectSpam.SpawnPrefab(counterHitData.hitFx);
                hitFx.position = position + GetOpDirection();
            }
            return;
        }
        else if (currentState.ID == StateID.HitNormalStateID)
        {
            // When already in the hit-normal state, the new hit data is applied through
            // ReloadState rather than ChangeState, so ExitState and EnterState are not called
            // again.
            ProcessHitLogic(hit.dame);
            hitNormalState.hitData = hit;
            hitNormalState.ReloadState(null);
        }
        else
        {
            ProcessHitLogic(hit.dame);
            hitNormalState.hitData = hit;
            ChangeState(hitNormalState);
        }
    }

    /// Opponent Get Hit Main processing
    private void OnHardHit(HitData hit, Vector3 position)
    {

        if (currentState.ID == StateID.BlockStateID)
        {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter)//Counter
        {
            // A hard-hit counter does the same as a normal-hit counter but spawns no effect, and
            // it falls through to the end of the method without dealing damage.
            HitData counterHitData = GetHitData(HitDataIndexName.COUNTER);
            _opponent.OnGetHit(counterHitData, Vector3.zero);
            currentState.ReloadState(null);
        }
        else if (currentState.ID == StateID.HitHardStateID)
        {
            ProcessHitLogic(hit.dame);
            hitHardState.hitData = hit;
            hitHardState.ReloadState(null);
        }
        else
        {
            ProcessHitLogic(hit.dame);
            hitHardState.hitData = hit;
            ChangeState(hitHardState);
        }
    }

    private void OnBrokenHit(HitData hit, Vector3 position)
    {
        // Broken hits ignore block and counter: they always deal damage and use the normal hit
        // state.
        if (currentState.ID == StateID.HitNormalStateID)
        {
            ProcessHitLogic(hit.dame);
            hitNormalState.hitData = hit;
            hitNormalState.ReloadState(null);
        }
        else
        {
            ProcessHitLogic(hit.dame);
            hitNormalState.hitData = hit;
            ChangeState(hitNormalState);
        }
    }

    private void ProcessHitLogic(int damage)
    {
        if (InTraining)
            return;
        HP -= damage;
    }
    #endregion
    #region Battle Control
    public override void StartFight()
    {
        ChangeState(idleState);
        // The body's BoxCollider2D size is passed to effectSpam, so BODY must carry that collider.
        effectSpam.SetBodySize(BodyTransform.GetComponent<BoxCollider2D>().size);
    }

    public override void OnWin()
    {
        ChangeState(winState);
    }
    #endregion
    #region Check-Use
    public void RecoveryKI()
    {
        // Each call adds 5 KI.
        KI += 5;
    }
    #endregion
}
