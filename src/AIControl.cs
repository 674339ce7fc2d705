/*
 * Drives an enemy fighter's decisions by keeping a TaskIndex goal and switching its NpcControl
 * between states to reach it. The public *Thinking methods each decide the next step for one
 * state. IdleStateThinking either picks a new goal through ThinkNewTask or turns the current goal
 * into a state change once the opponent is in range. Every chance is a percentage from the
 * aiConfig record that InitData loads for the enemy AI level, rolled by WillActive. Alert flags
 * record opponent actions and drive counters in the move, charge and block methods. A pending
 * delayed state change sets isWaiting, which makes most thinking methods return early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIControl : MonoBehaviour
{
    /// <summary>
    /// Owner found on a parent object; every state change and opponent lookup goes through it.
    /// </summary>
    private NpcControl npc;

    private Transform selfTransform;

    private MapInfo mapInfo;

    /// <summary>
    /// Tuning record for the current enemy AI level: ranges, the action delay and integer
    /// percentages compared by WillActive and ChooseMeleeTask.
    /// </summary>
    private ConfigAIRecord aiConfig;

    //CurrentStatus
    public TaskIndex currentTask;

    //CheckTimeDelay//////////////////////////////
    private bool isWaiting;

    /// <summary>
    /// Handle of the latest DelayChangeState coroutine, kept so ForceStopTask can stop it; each new
    /// delay overwrites it.
    /// </summary>
    private IEnumerator delayRoutine;
    //////////////////////////////////////////////

    //AttackAlert
    private bool alertNormalMove;

    private bool alertUltimateMove;

    private bool alertAtkCombo;

    private bool alertSuperMove;

    private bool alertCounter;

    /// <summary>
    /// Must run before any thinking method, since they all read npc and aiConfig.
    /// </summary>
    public void InitData()
    {
        selfTransform = transform;
        mapInfo = GameObject.FindGameObjectWithTag("MAP").GetComponent<MapInfo>();

        npc = GetComponentInParent<NpcControl>();
        currentTask = TaskIndex.None;

        int aiLevel = SingletonMono<GameManager>.I.GetEnemyAILevel();
        aiConfig = ConfigDataManager.configAI.GetRecord(aiLevel);
    }

    /// <summary>
    /// isWaiting stays true for the whole wait, so thinking methods that check it do nothing
    /// meanwhile. If the coroutine is stopped, the state change never happens.
    /// </summary>
    private IEnumerator DelayChangeState(BasicState nextState, float delay)
    {
        isWaiting = true;
        yield return new WaitForSeconds(delay);
        isWaiting = false;
        npc.ChangeState(nextState);
    }

    private void SwitchState(BasicState state)
    {
        npc.ChangeState(state);
    }

    private void SetTask(TaskIndex task)
    {
        currentTask = task;
    }

    public void ResetAlertData()
    {
        // Chained assignment clears all five flags; the Alert methods only ever set them to true.
        alertNormalMove = (alertUltimateMove = (alertAtkCombo = (alertSuperMove = (alertCounter = false))));
    }

    /// <summary>
    /// Clears the goal without changing state and cancels any pending delay, so a queued attack
    /// cannot fire later.
    /// </summary>
    public void ForceStopTask()
    {
        currentTask = TaskIndex.None;

        if (isWaiting)
        {
            StopCoroutine(delayRoutine);
            isWaiting = false;
        }
    }

    public void EndCurrentTask()
    {
        currentTask = TaskIndex.None;
        SwitchState(npc.idleState);
    }

    public void IdleStateThinking()
    {
        if (npc.isTraining)
        {
            return;
        }
        if (isWaiting)
        {
            return;
        }
        // A dead opponent takes priority over any task, even one still set.
        if (npc._opponent.isDead)
        {
            npc.ChangeState(npc.winState);
        }
        else
        {
            if (currentTask == TaskIndex.None)
            {
                // Only picks a task, with no state change on this call; a later idle call acts on
                // it, and if no roll succeeded the task stays None and is rolled again.
                ThinkNewTask();
            }
            else if (currentTask == TaskIndex.WantToTransform || currentTask == TaskIndex.WantToChargeEnergy)
            {
                // Transforming and charging both use the charge state.
                SwitchState(npc.chargeEnergyState);
            }
            else
            {
                // Example with melee_range 2: at distance 1.5 a combo starts after action_delay;
                // at distance 3 the move state is entered to close in.
                float distance = this.GetOpponentDistance();
                if (currentTask == TaskIndex.WantToAtk)
                {
                    if (distance < aiConfig.melee_range)
                    {
                        delayRoutine = DelayChangeState(npc.atkComboState[0], aiConfig.action_delay);
                        StartCoroutine(delayRoutine);
                    }
                    else
                    {
                        SwitchState(npc.moveState);
                    }
                }
                else if (currentTask == TaskIndex.WantToStrongAtk)
                {
                    if (distance < aiConfig.strong_atk_range)
                    {
                        delayRoutine = DelayChangeState(npc.superMoveState, aiConfig.action_delay);
                        StartCoroutine(delayRoutine);
                    }
                    else
                    {
                        SwitchState(npc.moveState);
                    }
                }
                else if (currentTask == TaskIndex.WantToCounter)
                {
                    if (distance < aiConfig.melee_range)
                    {
                        delayRoutine = DelayChangeState(npc.counterState, aiConfig.action_delay);
                        StartCoroutine(delayRoutine);
                    }
                    else
                    {
                        SwitchState(npc.moveState);
                    }
                }
                else if (currentTask == TaskIndex.WantToUltimateMove)
                {
                    // An ultimate that cannot start yet falls back to charging.
                    if (npc.ultimateMoveState.CanEnterState())
                    {
                        SwitchState(npc.ultimateMoveState);
                    }
                    else
                    {
                        SwitchState(npc.chargeEnergyState);
                    }
                }
                else if (currentTask == TaskIndex.WantToNormalMove)
                {
                    if (npc.normalMoveState.CanEnterState())
                    {
                        SwitchState(npc.normalMoveState);
                    }
                    else
                    {
                        SwitchState(npc.chargeEnergyState);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The order of checks sets priority: transform at full Ki, then charging or transforming when
    /// far, then melee, then skills when far.
    /// </summary>
    private void ThinkNewTask()
    {
        float distance = this.GetOpponentDistance();
        // At full Ki below max power level, transforms on a transorm_rate roll, or always once the
        // opponent is at max power level.
        if (npc.IsMaxKi() && !npc.isMaxPowerLevel && (WillActive(aiConfig.transorm_rate) || npc._opponent.isMaxPowerLevel))
        {
            SetTask(TaskIndex.WantToTransform);
            return;
        }
        if (distance > aiConfig.melee_range)
        {
            // Example: at KI 20 charging is always chosen; at KI 50 with charge_rate 40 it is
            // chosen on 40 percent of calls.
            if (npc.KI < 30)
            {
                SetTask(TaskIndex.WantToChargeEnergy);
                return;
            }
            else if (npc.KI < 100 && WillActive(aiConfig.charge_rate))
            {
                SetTask(TaskIndex.WantToChargeEnergy);
                return;
            }
            else if (!npc.isMaxPowerLevel && WillActive(aiConfig.transorm_rate))
            {
                SetTask(TaskIndex.WantToTransform);
                return;
            }
        }
        if (WillActive(aiConfig.melee_rate))
        {
            SetTask(ChooseMeleeTask());
            return;
        }
        // The melee roll above already failed when these skill rolls run.
        if (distance > aiConfig.melee_range)
        {
            if (WillActive(aiConfig.normal_skill_rate))
            {
                SetTask(TaskIndex.WantToNormalMove);
                return;
            }
            if (WillActive(aiConfig.super_skill_rate))
            {
                SetTask(TaskIndex.WantToUltimateMove);
                return;
            }

        }
    }

    /// <summary>
    /// comboIndex below 3 goes on to atkComboState[comboIndex + 1], so the array needs entries 0 to
    /// 3. A hit chains at once, a guarded hit may switch to a strong attack or chain after 0.05
    /// seconds, and a miss may end the task or chain after 0.1 seconds.
    /// </summary>
    public void AtkComboThinking(int comboIndex, bool isHitOp, bool isHitGuard)
    {
        if (isWaiting)
        {
            return;
        }
        if (comboIndex < 3)
        {
            if (isHitOp)
            {
                SwitchState(npc.atkComboState[comboIndex + 1]);
            }
            else if (isHitGuard)
            {
                if (WillActive(aiConfig.counter_block_rate))
                {
                    SetTaskAndIdle(TaskIndex.WantToStrongAtk);
                }
                else
                {
                    delayRoutine = DelayChangeState(npc.atkComboState[comboIndex + 1], 0.05f);
                    StartCoroutine(delayRoutine);
                }
            }
            else
            {
                if (WillActive(aiConfig.stop_atk_rate))
                {
                    EndCurrentTask();
                }
                else
                {
                    delayRoutine = DelayChangeState(npc.atkComboState[comboIndex + 1], 0.1f);
                    StartCoroutine(delayRoutine);
                }
            }
        }
        else
        {
            // At the last combo step, a hit can lead into a dash; otherwise only the task is
            // cleared, with no state change.
            if (isHitOp && npc.dashState.CanEnterState() && WillActive(aiConfig.dash_atk_combo_rate))
            {
                delayRoutine = DelayChangeState(npc.dashState, 0.2f);
                StartCoroutine(delayRoutine);
            }
            else
            {
                CompleteTask();
            }
        }
    }

    public void DashAtkThinking()
    {
        if (isWaiting)
        {
            return;
        }
        // The task is cleared first, so unless an ultimate is chosen the NPC has no goal
        // afterwards.
        CompleteTask();
        if (npc.ultimateMoveState.CanEnterState() && WillActive(aiConfig.super_skill_rate))
        {
            SetTaskAndIdle(TaskIndex.WantToUltimateMove);
        }
        else
        {
            if (npc.dashState.CanEnterState())
            {
                npc.dashState.ResetDash();
            }
        }
    }

    /// <summary>
    /// Alerts are checked in fixed priority, and the first reaction that wins its roll returns.
    /// Otherwise distance decides: in melee range it attacks or counters for those tasks and ends
    /// any other task; out to strong_atk_range only WantToStrongAtk stops and starts a super move;
    /// farther out it walks toward the opponent.
    /// </summary>
    public void MoveStateThinking()
    {
        if (isWaiting)
        {
            return;
        }
        // A projectile-type alert only gets a block when the defend roll succeeds.
        if (alertNormalMove && WillActive(aiConfig.defend_rate))
        {
            npc.blockState.SetBlockTime(1.5f);
            SwitchState(npc.blockState);
            return;
        }
        if (alertUltimateMove)
        {
            if (npc.dashState.CanEnterState() && WillActive(aiConfig.dash_counter_rate))
            {
                SwitchState(npc.dashState);
                return;
            }
            if (WillActive(aiConfig.defend_rate))
            {
                npc.blockState.SetBlockTime(3.5f);
                SwitchState(npc.blockState);
                return;
            }
            if (npc.ultimateMoveState.CanEnterState() && WillActive(aiConfig.super_skill_rate))
            {
                SetTaskAndIdle(TaskIndex.WantToUltimateMove);
                return;
            }
        }
        // Distance is only needed from here, after the ultimate-move reactions that ignore range.
        var distance = GetOpponentDistance();
        if (alertAtkCombo && distance < aiConfig.defend_move_range && WillActive(aiConfig.counter_atk_rate))
        {
            npc.blockState.SetBlockTime(1.0f);
            SwitchState(npc.blockState);
            return;
        }
        if (alertSuperMove && distance < aiConfig.defend_move_range && WillActive(aiConfig.counter_strong_atk_rate))
        {
            SetTaskAndIdle(TaskIndex.WantToAtk);
            return;
        }
        if (alertCounter && distance < aiConfig.defend_move_range && WillActive(aiConfig.counter_counter_rate))
        {
            SetTaskAndIdle(TaskIndex.WantToStrongAtk);
            return;
        }
        if (distance < aiConfig.melee_range)
        {
            // Movement is zeroed before every in-range branch so the NPC stops sliding when the
            // state changes.
            npc.moveState.moveDirection = Vector2.zero;
            if (currentTask == TaskIndex.WantToAtk)
            {
                SwitchState(npc.atkComboState[0]);
                return;
            }

            if (currentTask == TaskIndex.WantToCounter)
            {
                SwitchState(npc.counterState);
                return;
            }

            // Any other task reaching melee range, such as WantToStrongAtk, is dropped and the NPC
            // returns to idle.
            EndCurrentTask();
            return;
        }
        else {
            if (distance < aiConfig.strong_atk_range)
            {
                if (currentTask == TaskIndex.WantToStrongAtk)
                {
                    npc.moveState.moveDirection = Vector2.zero;
                    SwitchState(npc.superMoveState);
                }
                else
                {
                    npc.moveState.moveDirection = this.npc.GetOpDirection();
                }
            }
            else {
                npc.moveState.moveDirection = this.npc.GetOpDirection();
            }
        }
    }

    /// <summary>
    /// Full Ki ends charging. Otherwise it reacts to alerts as MoveStateThinking does, and an
    /// opponent within defend_move_range can interrupt charging with a melee task.
    /// </summary>
    public void ChargeEnergyStateThinking(bool isMaxKi)
    {
        if (isWaiting)
        {
            return;
        }
        if (isMaxKi)
        {
            EndCurrentTask();
            return;
        }
        if (alertNormalMove && WillActive(aiConfig.defend_rate))
        {
            npc.blockState.SetBlockTime(1.5f);
            SwitchState(npc.blockState);
            return;
        }
        if (alertUltimateMove)
        {
            if (npc.dashState.CanEnterState() && WillActive(aiConfig.dash_counter_rate))
            {
                SwitchState(npc.dashState);
                return;
            }
            if (WillActive(aiConfig.defend_rate))
            {
                npc.blockState.SetBlockTime(3.5f);
                SwitchState(npc.blockState);
                return;
            }
            if (npc.ultimateMoveState.CanEnterState() && WillActive(aiConfig.super_skill_rate))
            {
                SetTaskAndIdle(TaskIndex.WantToUltimateMove);
                return;
            }
        }
        var distance = GetOpponentDistance();
        if (alertAtkCombo && distance < aiConfig.defend_move_range && WillActive(aiConfig.counter_atk_rate))
        {
            npc.blockState.SetBlockTime(1.0f);
            SwitchState(npc.blockState);
            return;
        }
        if (alertSuperMove && distance < aiConfig.defend_move_range && WillActive(aiConfig.counter_strong_atk_rate))
        {
            SetTaskAndIdle(TaskIndex.WantToAtk);
            return;
        }
        if (alertCounter && distance < aiConfig.defend_move_range && WillActive(aiConfig.counter_counter_rate))
        {
            SetTaskAndIdle(TaskIndex.WantToStrongAtk);
            return;
        }
        if (distance < aiConfig.defend_move_range)
        {
            if (WillActive(aiConfig.melee_rate))
            {
                SetTaskAndIdle(ChooseMeleeTask());
            }
        }
    }

    /// <summary>
    /// No isWaiting check here. While alertAtkCombo stays set, every call resets the block time to
    /// 0.4.
    /// </summary>
    public void BlockStateThinking()
    {
        if (alertAtkCombo)
        {
            npc.blockState.SetBlockTime(0.4f);
        }
        var distance = GetOpponentDistance();
        if (distance < aiConfig.melee_range && WillActive(aiConfig.block_counter_rate))
        {
            SetTaskAndIdle(ChooseMeleeTask());
        }
    }

    public void NormalMoveThinking()
    {
        // Uses a fixed 60 percent chance rather than a config rate.
        if (npc.normalMoveState.CanEnterState() && WillActive(60))
        {
            npc.normalMoveState.ResetMove();
        }
        else
        {
            EndCurrentTask();
        }
    }

    public void StrongAtkThinking()
    {
        if (npc.dashState.CanEnterState() && WillActive(aiConfig.dash_atk_strong_rate))
        {
            SwitchState(npc.dashState);
        }
        else
        {
            EndCurrentTask();
        }
    }

    /// <summary>
    /// Sending the NPC to idle makes the next IdleStateThinking carry out the task.
    /// </summary>
    private void SetTaskAndIdle(TaskIndex task)
    {
        currentTask = task;
        npc.ChangeState(npc.idleState);
    }

    /// <summary>
    /// State IDs other than these four are ignored; flags stay set until ResetAlertData.
    /// </summary>
    public void Alert(StateID stateID)
    {
        if (stateID == StateID.AtkComboStateID)
        {
            alertAtkCombo = true;
        }
        else if (stateID == StateID.SuperMoveStateID)
        {
            alertSuperMove = true;
        }
        else if (stateID == StateID.CounterStateID)
        {
            alertCounter = true;
        }
        else if (stateID == StateID.NormalMoveStateID)
        {
            alertNormalMove = true;
        }
    }

    public void AlertUltimateMove()
    {
        alertUltimateMove = true;
    }

    public bool WillActive(int rate)
    {
        // Random.Range with ints excludes the maximum, so this gives 0 to 9999, and since 10000
        // divides evenly by 100, roll is uniform over 0 to 99. Example: rate 30 succeeds for rolls
        // 0 to 29, so 30 percent; rate 0 never succeeds and rate 100 or more always does.
        var roll = Random.Range(0, 10000) % 100;
        if (roll < rate)
        {
            return true;
        }
        return false;
    }

    public TaskIndex ChooseMeleeTask()
    {
        // One roll is split into bands. Example: atk_combo_rate 50 and atk_strong_rate 30 give
        // combo for 0 to 49, strong attack for 50 to 79 and counter for 80 to 99.
        var roll = Random.Range(0, 10000) % 100;
        if (roll < aiConfig.atk_combo_rate)
        {
            return TaskIndex.WantToAtk;
        }
        if (roll < aiConfig.atk_combo_rate + aiConfig.atk_strong_rate)
        {
            return TaskIndex.WantToStrongAtk;
        }
        return TaskIndex.WantToCounter;
    }

    private float GetOpponentDistance()
    {
        // Straight-line distance over all three axes, compared with the config ranges.
        return Vector3.Distance(selfTransform.position, npc._opponent._trans.position);
    }

    /// <summary>
    /// Unlike EndCurrentTask, this leaves the current state unchanged.
    /// </summary>
    public void CompleteTask()
    {
        currentTask = TaskIndex.None;
    }

    public void CounterThinking()
    {
        float distance = GetOpponentDistance();
        // In melee range after a counter, a normal attack always follows.
        if (distance < aiConfig.melee_range)
        {
            SetTaskAndIdle(TaskIndex.WantToAtk);
        }
        else if (npc.dashState.CanEnterState() && WillActive(aiConfig.dash_atk_counter_rate))
        {
            SwitchState(npc.dashState);
        }
        else
        {
            EndCurrentTask();
        }
    }
}
