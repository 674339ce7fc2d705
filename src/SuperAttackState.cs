/*
 * Runs the strong dash attack. Entry takes the attack direction and starting speed and starts the
 * trail, sound and camera shake. ExecuteState lunges with decaying speed until moveTime, then
 * stops the trail. When the dash connects, ReloadState switches to the strike and resets the
 * shared timer. CheckNextState then reads that timer against one of two end times.
 */
using UnityEngine;

public class PlayerSuperMoveState : BasicState
{
    private PlayerControl _parent;

    private float _runStateTime;

    private float _pushSpeed;

    private Vector2 _atkDirection;

    private bool _isHitOP;

    private SuperMoveData stateData;

    public PlayerSuperMoveState(PlayerControl fighter)
    {
        _stateID = StateID.SuperMoveStateID;
        _parent = fighter;
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.superMoveData;
    }

    public override void EnterState()
    {
        do
        {
            _runStateTime = 0;
            // The lunge starts at spdMax and decays by friction each frame, the same exponential
            // pattern the hit states use.
            _pushSpeed = stateData.spdMax;
            // The direction is fixed at entry, so the lunge does not track an opponent who moves.
            _atkDirection = _parent.GetAtkDirection();
            _isHitOP = false;

            _parent.animator.Play("Atk_Strong_Dash");
            _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
            _parent.audioHandle.PlaySound(stateData.pushSound);
            SingletonMono<CameraFxHandle>.I.ShakeShort();
        } while (false);
    }

    /// <summary>
    /// Called when the dash connects: stops the lunge and starts the strike, restarting the timer.
    /// </summary>
    public override void ReloadState(ReloadStateParam reloadData)
    {
        do
        {
            _isHitOP = true;
            _runStateTime = 0;
            _parent.ghostEffect.StopGhostFx();
            _parent.animator.Play("Atk_Strong_1");
            _parent.audioHandle.PlaySound(stateData.atkSound);
        } while (false);
    }

    /// <summary>
    /// After a hit it ends at endAtkTime; a dash that misses ends at endMoveTime.
    /// </summary>
    public override void CheckNextState()
    {
        do
        {
            if (_isHitOP)
            {
                if (_runStateTime > stateData.endAtkTime)
                {
                    _parent.ChangeState(_parent.idleState);
                }
            }
            else if (_runStateTime > stateData.endMoveTime)
            {
                _parent.ChangeState(_parent.idleState);
            }
        } while (false);
    }

    public override void ExecuteState()
    {
        // After a hit, the fighter stops moving and only the timer advances.
        if (!_isHitOP)
        {
            if (_runStateTime < stateData.moveTime)
            {
                // The lunge moves through moveATK, not move.
                _parent.moveHandler.moveATK(_atkDirection * _pushSpeed * Time.deltaTime);

                if (_pushSpeed > 0.03f)
                {
                    _pushSpeed -= stateData.friction * _pushSpeed * Time.deltaTime;
                }
            }
            else
            {
                _parent.ghostEffect.StopGhostFx();
            }
        }
        // The timer keeps running after moveTime, so endMoveTime is measured from entry and
        // endAtkTime from the moment of the hit.
        _runStateTime += Time.deltaTime;
    }

    public override void ExitState()
    {
        _parent.ghostEffect.StopGhostFx();
    }
}
