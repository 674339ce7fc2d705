/*
 * One step of the player's melee combo. _comboIndex picks both the step's data from atkData and
 * its animation, so LoadData must run for that index before EnterState. The player lunges along
 * the attack direction with linearly decaying speed until moveTime, or until a reload reports a
 * hit or block. After endTime it goes to move or idle, depending on input.
 */
using UnityEngine;

public class PlayerAttackState : BasicState
{
    private int _comboIndex;
    private PlayerControl _parent;

    /// <summary>timer using normal atk </summary>
    private float _runStateTime;

    private AtkStateData stateData;

    //move speed in atk state
    /// <summary>speed fly</summary>
    private float _atkSpeed;
    private bool _isHitOP;
    private bool _isHitBlock;
    private Vector2 _atkDirection;




    public override void EnterState()
    {
        _runStateTime = 0;

        _atkSpeed = stateData.spdMax;
        _atkDirection = _parent.GetAtkDirection();
        _isHitOP = false;
        _isHitBlock = false;

        // Only indices 0 to 4 have clips; any other index leaves the current animation playing.
        switch (_comboIndex)
        {
            case 0:
                _parent.animator.Play("Atk_Combo_1");
                break;

            case 1:
                _parent.animator.Play("Atk_Combo_2");
                break;

            case 2:
                _parent.animator.Play("Atk_Combo_3");
                break;

            case 3:
                _parent.animator.Play("Atk_Combo_4");
                break;

            case 4:
                _parent.animator.Play("Atk_Combo_5");
                break;
        }
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.atkData[_comboIndex];
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        AtkReloadParam _data = reloadData as AtkReloadParam;
        _isHitOP = _data.isHitOP;
        _isHitBlock = _data.isHitBlock;
    }

    public override void ExecuteState()
    {
        if (!_isHitOP && !_isHitBlock)
        {
            if (_runStateTime < stateData.moveTime)
            {
                _parent.moveHandler.moveATK(_atkDirection * _atkSpeed * Time.deltaTime);
                if (_atkSpeed > 0)
                {
                    // Linear decay: friction 500 with a 0.02 s frame removes 10 per frame, so 300
                    // reaches 0 in 30 frames. The else branch clamps any value at or below 0 to 0
                    // on the next frame.
                    _atkSpeed -= stateData.friction * Time.deltaTime;
                }
                else
                {
                    _atkSpeed = 0;
                }
            }
        }
        _runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            if (_parent.inputCtr.moveX != 0 || _parent.inputCtr.moveY != 0)
            {
                _parent.ChangeState(_parent.moveState);
            }
            else
            {
                _parent.ChangeState(_parent.idleState);
            }
        }
    }

    public override void ExitState()
    {
        // KI is restored on exit only if this swing connected and KI is still below the maximum.
        if (_isHitOP)
        {
            if (_parent.KI < _parent.currentPowerData.maxKI)
            {
                _parent.RecoveryKI();
            }
        }

        _parent.ghostEffect.StopGhostFx();
    }

}
