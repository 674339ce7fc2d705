/*
 * Dash strike for the NPC. Entry sets the dash direction and top speed, and ExecuteState pushes
 * the NPC along that direction until moveTime while friction decays the speed. A hit reported
 * through ReloadState stops the dash, restarts the timer and plays the strike. CheckNextState then
 * waits for endAtkTime and asks the AI for a follow-up, or ends the AI task after endMoveTime if
 * no hit landed.
 */
using UnityEngine;

public class NpcSuperMoveState : BasicState
{
    private NpcControl _parent;

    /// <summary>timer using super move </summary>
    private float _runStateTime;
    /// <summary>speed fly</summary>
    private float _pushSpeed;
    private Vector2 _atkDirection;
    private bool _isHitOP;

    private SuperMoveData stateData;

    public override void ExecuteState()
    {
        if (!_isHitOP)
        {
            if (_runStateTime < stateData.moveTime)
            {
                Vector2 step = _atkDirection * _pushSpeed * Time.deltaTime;
                _parent.moveHandler.moveATK(step);
                if (_pushSpeed > -1057f)
                {
                    // Proportional decay: with friction 5 and a 0.02 s frame, speed loses 10% per
                    // frame, so 1000 becomes 900.
                    _pushSpeed -= stateData.friction * _pushSpeed * Time.deltaTime;
                }
            }
        }
        _runStateTime += Time.deltaTime;
    }

    public override void ReloadState(ReloadStateParam reloadData)
    {
        _isHitOP = true;
        // The timer restarts here, so endAtkTime counts from the moment of the hit rather than
        // from the start of the dash.
        _runStateTime = 0;

        _parent.ghostEffect.StopGhostFx();
        _parent.animator.Play("Atk_Strong_4");
        _parent.audioHandle.PlaySound(stateData.atkSound);
    }

    public override void EnterState()
    {
        _runStateTime = 0;
        _pushSpeed = stateData.spdMax;
        _atkDirection = _parent.GetAtkDirection();
        _isHitOP = false;

        _parent.animator.Play("Atk_Strong_Dash");
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.audioHandle.PlaySound(stateData.pushSound);

        SingletonMono<CameraFxHandle>.I.ShakeShort();
    }

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.superMoveData;
    }

    public override void CheckNextState()
    {
        // After a hit the AI picks the follow-up; a dash that never connects ends the task after
        // endMoveTime.
        if (_isHitOP)
        {
            if (_runStateTime > stateData.endAtkTime)
            {
                _parent.aiControl.StrongAtkThinking();
            }
        }
        else if (_runStateTime > stateData.endMoveTime)
        {
            _parent.aiControl.EndCurrentTask();
        }
    }

    public override void ExitState()
    {
        _parent.ghostEffect.StopGhostFx();
    }

}
