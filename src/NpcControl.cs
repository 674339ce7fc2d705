/*
 * Drives a computer-controlled fighter. InitFighter wires its components, builds one state object
 * per action and loads stats for the current power level. StartFight then enters the idle state.
 * From then on, Update runs the current state and lets it pick a successor each frame. Hits flow
 * two ways: hitOpponent applies this fighter's current HitData to the opponent, and OnGetHit
 * routes incoming hits by type into block, counter or damage reactions. HP, KI and facing all live
 * on the shared BaseCharacter fields.
 */
using UnityEngine;

public class NpcControl : BaseCharacter
{
    public NPCIdleState idleState;
    public NPCMoveState moveState;
    public NPCAtkComboState[] atkComboState;
    private int atkComboState_Index;
    public NPCDashState dashState;
    public NPCBlockState blockState;
    public NPCCounterState counterState;
    public NPCChargeEnergyState chargeEnergyState;
    public NPCNormalMoveState normalMoveState;
    public NPCUltimateMoveState ultimateMoveState;
    public NPCSuperMoveState superMoveState;
    public NPCHitNormalState hitNormalState;
    public NPCHitHardState hitHardState;
    public NPCDeadState deadState;
    public NPCWinState winState;
    #region HiddenVariables
    [HideInInspector]
    public AIControl aiControl;
    #endregion

    public override void InitFighter(CharacterInfo[] _lvPowerInfo)
    {
        // Training mode is read here; CalculatorHPMinus then skips all damage to this fighter.
        InTraining = SingletonMono<GameManager>.I.gameMode == GameMode.TRANING;
        PowerInfos = _lvPowerInfo;
        hub = InGameGUI.I.p2Hub;
        aiControl = GetComponent<AIControl>();
        aiControl.InitData();
        // InitStructure must run before CreateState, because LoadLevelPower uses the animator and
        // LoadAllData uses effectSpam, both assigned in InitStructure.
        InitStructure();
        CreateState();
    }

    /// <summary>
    /// Call only after InitFighter, since the idle state and BodyTransform are created there.
    /// </summary>
    public override void StartFight()
    {
        ChangeState(idleState);
        effectSpam.SetBodySize(BodyTransform.GetComponent<BoxCollider2D>().size);
    }

    private void InitStructure()
    {
        gameObject.name = "NPC_" + currentPowerData.fighterName;
        _trans = transform;
        BodyTransform = _trans.Find("BODY");
        // An empty child of BODY serves as a movable anchor. CalculatorSpawnPosition later
        // repositions it to turn body-local offsets into world positions.
        var effectCenter = new GameObject();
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
        BodyTransform.Find("SPRITE").transform.localScale = new Vector3(GameConfig.RESKIN_CONFIG_SPRITE_SCALE, GameConfig.RESKIN_CONFIG_SPRITE_SCALE, 1);
        Vector3 bodyScale = BodyTransform.localScale;
        // Normalizes each axis to magnitude 1 while keeping its sign, so a body scale of (-2.5, 3,
        // 1) becomes (-1, 1, 1).
        BodyTransform.localScale = new Vector3(bodyScale.x / Mathf.Abs(bodyScale.x) * 1f, bodyScale.y / Mathf.Abs(bodyScale.y) * 1f, bodyScale.z);
    }

    private void CreateState()
    {
        idleState = new NPCIdleState(this);
        moveState = new NPCMoveState(this);

        // Each combo state receives its own index i, so each one can load data for a different
        // step of the combo.
        atkComboState = new NPCAtkComboState[6];
        for (int i = 0; i < GameConfig.MAX_ATK_COMBO; i++)
        {
            atkComboState[i] = new NPCAtkComboState(this, i);
        }
        dashState = new NPCDashState(this);
        blockState = new NPCBlockState(this);
        counterState = new NPCCounterState(this);
        chargeEnergyState = new NPCChargeEnergyState(this);
        normalMoveState = new NPCNormalMoveState(this);
        ultimateMoveState = new NPCUltimateMoveState(this);
        superMoveState = new NPCSuperMoveState(this);
        hitNormalState = new NPCHitNormalState(this);
        hitHardState = new NPCHitHardState(this);
        deadState = new NPCDeadState(this);
        winState = new NPCWinState(this);
        LoadLevelPower();
        // NullState is a placeholder. It gives the first ChangeState call, made from StartFight,
        // an object to exit.
        currentState = new NullState();
    }

    private void LoadAllData()
    {
        idleState.LoadData();
        moveState.LoadData();

        for (int i = 0; i < GameConfig.MAX_ATK_COMBO; i++)
        {
            atkComboState[i].LoadData();
        }
        dashState.LoadData();
        superMoveState.LoadData();
        counterState.LoadData();
        normalMoveState.LoadData();
        ultimateMoveState.LoadData();
        // Registers each hit effect prefab with effectSpam so hitOpponent and OnGetNormal can
        // spawn it. Entries without an effect are skipped.
        int length = currentPowerData.hitDataList.Length;
        for (int i = 0; i < length; i++)
        {
            if (currentPowerData.hitDataList[i].hitFx != null)
                effectSpam.AddNewPrefab(currentPowerData.hitDataList[i].hitFx, 1, 10);
        }
    }

    #region StructureHandle

    /// <summary>
    /// Applies stats for the current power level. KI starts at half, so a maxKI of 200 gives 100,
    /// and HP starts full.
    /// </summary>
    public void LoadLevelPower()
    {
        ChangeAnimator(currentPowerData.animatorController);
        MaxKI = currentPowerData.maxKI;
        KI = MaxKI / 2f;
        MaxHP = currentPowerData.maxHP;
        HP = MaxHP;
        defense = currentPowerData.def;
        LoadAllData();
    }

    /// <summary>
    /// Advances one power level. Past the last entry of PowerInfos, the level is clamped back, so
    /// with 3 infos, level 2 goes to 3 and is reset to 2.
    /// </summary>
    public void PowerUpLevel()
    {
        PowerLevel++;
        if (PowerLevel < PowerInfos.Length)
        {
            // The skin is swapped only when the controller name changes between levels.
            if (!previousPowerData.animatorController.Equals(currentPowerData.animatorController))
            {
                ChangeAnimator(currentPowerData.animatorController);
            }
            MaxKI = currentPowerData.maxKI;
            KI = KI;
            MaxHP = currentPowerData.maxHP;
            // HP grows by the gap between the new MaxHP and previousPowerData.maxHP. For example,
            // HP 300 with maxHP rising from 1000 to 1200 becomes 500.
            HP = (int)HP + ((int)MaxHP - previousPowerData.maxHP);
            defense = currentPowerData.def;
            LoadAllData();
            audioHandle.LoadAudio(currentPowerData.soundData);
        }
        else
        {
            PowerLevel = PowerInfos.Length - 1;
        }
    }
    #endregion

 
    #region SkinnedAnimationHandle
    void ChangeAnimator(string skin)
    {
        animator.ChangeSkin(skin);
    }
    #endregion
    /// <summary>
    /// Order per frame: the state acts, then it may switch state, then AI alerts gathered this
    /// frame are cleared.
    /// </summary>
    private void Update()
    {
        currentState.ExecuteState();
        currentState.CheckNextState();
        aiControl.ResetAlertData();
    }

    /// <summary>
    /// Faces the opponent by flipping the body's x scale. On the ground the body stays level. In
    /// the air it tilts along the line to the opponent, and the vector is reversed when flipped so
    /// the mirrored body still points at the opponent.
    /// </summary>
    public void UpdateFacingEnemy()
    {
        Vector3 bodyRight;
        Vector3 enemy = _opponent._trans.position;

        if (enemy.x > _trans.position.x)
        {
            isFacingRight = true;
            BodyTransform.localScale = new Vector3(1f, 1f, 1f);
            if (moveHandler.isGrounded)
            {
                bodyRight = Vector3.right;
            }
            else
            {
                bodyRight = _opponent._trans.position - _trans.position;
                bodyRight.Normalize();
            }
        }
        else
        {
            isFacingRight = false;

            BodyTransform.localScale = new Vector3(-1f, 1f, 1f);
            if (moveHandler.isGrounded)
            {
                bodyRight = Vector3.right;
            }
            else
            {
                bodyRight = _trans.position - _opponent._trans.position;
                bodyRight.Normalize();
            }
        }
        BodyTransform.right = bodyRight;
    }

    /// <summary>
    /// Unlike UpdateFacingEnemy, this always tilts toward the opponent even when grounded, and it
    /// leaves isFacingRight unchanged.
    /// </summary>
    public void ForceFacingEnemy()
    {
        Vector3 bodyRight;
        Vector3 enemy = _opponent._trans.position;

        if (enemy.x > _trans.position.x)
        {
            BodyTransform.localScale = new Vector3(1f, 1f, 1f);
            bodyRight = _opponent._trans.position - _trans.position;
        }
        else
        {
            BodyTransform.localScale = new Vector3(-1f, 1f, 1f);
            bodyRight = _trans.position - _opponent._trans.position;
        }

        bodyRight.Normalize();
        BodyTransform.right = bodyRight;
    }

    public void StopFacingEnemy()
    {
        // Only the rotation is reset; the x-scale flip set by the facing methods stays.
        BodyTransform.right = Vector3.right;
    }

    #region KIHandle
    public void RecoveryKI()
    {
        // Capped at MaxKI, since IsMaxKi needs KI to land exactly on the maximum.
        KI = Mathf.Min((float)KI + 5f, (float)MaxKI);
    }
    #endregion

    #region StateFunc
    /// <summary>
    /// Once Dead is set, no transition happens, including to the win state. Every switch exits the
    /// old state before entering the new one.
    /// </summary>
    public void ChangeState(BasicState nextState)
    {
        if (Dead)
        {
            return;
        }
        currentState.ExitState();
        currentState = nextState;
        currentState.EnterState();
    }
    #endregion


    #region SpawnState
    public void SetAtkIndex(int index)
    {
        atkComboState_Index = index;
    }

    /// <summary>
    /// The offset is in BODY's local space, so it follows the body's flip and tilt. EffectTransform
    /// keeps this offset until the next call.
    /// </summary>
    public Vector3 CalculatorSpawnPosition(Vector3 offset)
    {
        EffectTransform.localPosition = offset;
        return EffectTransform.position;
    }
    #endregion

    #region Utility
    /// <summary>
    /// Grounded attacks go straight left or right along the facing side; airborne attacks aim at
    /// the opponent.
    /// </summary>
    public Vector3 GetAtkDirection()
    {
        if (moveHandler.isGrounded)
        {
            return isFacingRight ? _trans.right : -_trans.right;
        }

        else
        {
            return (this._opponent._trans.position - _trans.position).normalized;
        }
    }

    /// <summary>
    /// Skills always aim directly at the opponent, whether grounded or not.
    /// </summary>
    public Vector3 GetSkillDirection()
    {
        return (this._opponent._trans.position - _trans.position).normalized;
    }

    public Vector3 GetOpDirection()
    {
        return (_opponent._trans.position - _trans.position).normalized;
    }
    #endregion

    #region HitSomeOne
    public override void hitOpponent(Vector3 position)
    {
        // A super move meeting an opponent mid-combo ends here without applying the hit.
        if (stateID == StateID.SuperMoveStateID && _opponent.stateID == StateID.AtkComboStateID) return;
        var hit = GetHitData(CurrentHitDataIndex);
        // When the opponent is countering a counterable hit, nothing is done on this side. The
        // opponent's OnGetHit sends the counter back.
        if (_opponent.canCounterAtk
            && _opponent.stateID == StateID.CounterStateID && hit.canCounter)
        {
        }

        else if (_opponent.stateID == StateID.BlockStateID && !hit.canBreakBlock)
        {
            // On a blocked hit, the block effect and sound play only for combo attacks.
            AtkReloadParam reload = new AtkReloadParam(false, true);
            currentState.ReloadState(reload);
            if (stateID == StateID.AtkComboStateID)
            {
                effectSpam.SpawnBlockFX(position);
                audioHandle.PlaySound(SoundIndex.HIT_3);
            }
        }

        else
        {
            if (hit.hitFx != null)
            {
                var trans = effectSpam.SpawnPrefab(hit.hitFx);
                // The effect is placed 10 units past the contact point, toward the opponent.
                trans.position = position + GetOpDirection() * 10f;
            }
            audioHandle.PlaySound(hit.hitSound);
            if (stateID == StateID.AtkComboStateID)
            {
                AtkReloadParam reload = new AtkReloadParam(true, false);
                currentState.ReloadState(reload);
            }
        }

        if (CurrentHitDataIndex == HitDataIndexName.SUPER_ATK_PUSH)
        {
            currentState.ReloadState(null);
        }
        // Every path except the early return delivers the hit, so the opponent decides its own
        // reaction.
        _opponent.OnGetHit(hit, position);
    }
    #endregion

    #region damageCalculator

    private void CalculatorHPMinus(int value)
    {
        if (InTraining) return;
        // BoostPower scales damage by 1.3, rounded to the nearest integer, so 50 damage becomes
        // 65.
        HP = (int)HP - Mathf.RoundToInt((value) * (SingletonMono<GameManager>.I.BoostPower ? 1.3f : 1f));
    }

    #endregion

    #region Response

    public override void OnWin()
    {
        ChangeState(winState);
    }

    public override void OnDead()
    {
        // Later hits on a knocked-out npc (beam ticks, blasts in flight) must not end the battle again.
        if (Dead) return;
        // In survival mode, a knockout brings the next enemy until CheckEndSurvivalMode reports
        // the run is over. Only then does the battle end with the opponent declared winner.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && !SingletonMono<GameManager>.I.CheckEndSurvivalMode())
        {
            SingletonMono<InGameGUI>.I.ActShowNewEnemy();
        }
        else
        {
            _opponent.OnWin();
            SingletonMono<InGameManager>.I.BattleEnd(true);
            SingletonMono<InGameGUI>.I.ActEndFight(true);
        }
        ChangeState(deadState);
        base.OnDead();
    }

    /// <summary>
    /// Only Normal, Hard and Broken hits cause a reaction. Any hit with a direction also shakes the
    /// camera, whatever its type.
    /// </summary>
    public override void OnGetHit(HitData hit, Vector3 position)
    {
        if (hit.hitType == HitType.Normal)
        {
            OnGetNormal(hit, position);
        }
        else if (hit.hitType == HitType.Hard)
        {
            OnGetHard(hit, position);
        }
        else if (hit.hitType == HitType.Broken)
        {
            OnGetBroken(hit, position);
        }
        if (hit.hitDirection != HitDirection.None)
        {
            SingletonMono<CameraFxHandle>.I.ShakeShort();
        }
    }

    private void OnGetNormal(HitData hitData, Vector3 position)
    {
        // Blocking takes no damage; the block state only reloads.
        if (currentState.ID == StateID.BlockStateID)
        {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hitData.canCounter)
        {
            // A successful counter sends the COUNTER hit back to the opponent and takes no damage.
            var hitCounter = GetHitData(HitDataIndexName.COUNTER);
            _opponent.OnGetHit(hitCounter, Vector3.zero);
            currentState.ReloadState(null);
            if (hitCounter.hitFx != null)
            {
                var trans = effectSpam.SpawnPrefab(hitCounter.hitFx);
                trans.position = position + GetOpDirection();
            }
        }
        else if (currentState.ID == StateID.HitNormalStateID)
        {
            CalculatorHPMinus(hitData.dame);
            hitNormalState.hitData = hitData;
            hitNormalState.ReloadState(null);
        }
        else
        {
            CalculatorHPMinus(hitData.dame);
            hitNormalState.hitData = hitData;
            ChangeState(hitNormalState);
        }
    }

    /// <summary>
    /// Same rules as OnGetNormal using the hard hit state, except no counter effect is spawned.
    /// </summary>
    private void OnGetHard(HitData hitData, Vector3 pos)
    {
        if (currentState.ID == StateID.BlockStateID)
        {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hitData.canCounter)
        {
            var hitCounter = GetHitData(HitDataIndexName.COUNTER);
            _opponent.OnGetHit(hitCounter, Vector3.zero);
            currentState.ReloadState(null);
        }
        else if (currentState.ID == StateID.HitHardStateID)
        {
            CalculatorHPMinus(hitData.dame);
            hitHardState.hitData = hitData;
            hitHardState.ReloadState(null);
        }
        else
        {
            CalculatorHPMinus(hitData.dame);
            hitHardState.hitData = hitData;
            ChangeState(hitHardState);
        }
    }

    /// <summary>
    /// Broken hits ignore block and counter. They always deal damage and use the normal hit state.
    /// </summary>
    private void OnGetBroken(HitData hitData, Vector3 position)
    {
        if (currentState.ID == StateID.HitNormalStateID)
        {
            CalculatorHPMinus(hitData.dame);
            hitNormalState.hitData = hitData;
            hitNormalState.ReloadState(null);
        }
        else
        {
            CalculatorHPMinus(hitData.dame);
            hitNormalState.hitData = hitData;
            ChangeState(hitNormalState);
        }
    }
    #endregion

    #region AI
    /// <summary>
    /// The AI is notified here; Update clears these alerts at the end of each frame.
    /// </summary>
    public override void AlertAI(StateID stateID)
    {
        aiControl.Alert(stateID);
    }

    public override void AlertUltimateMove()
    {
        aiControl.AlertUltimateMove();
    }

    public bool IsMaxKi()
    {
        return (float)KI == (float)MaxKI;
    }
    #endregion

    #region PauseAndResume
    /// <summary>
    /// Only the looping KI-charge sound is paused and resumed.
    /// </summary>
    public override void OnPause()
    {
        audioHandle.PauseSound(SoundIndex.KI_CHARGE_LOOP);
    }

    public override void OnResume()
    {
        audioHandle.ResumeSound(SoundIndex.KI_CHARGE_LOOP);
    }
    #endregion
}
