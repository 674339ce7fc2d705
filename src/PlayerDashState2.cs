/*
 * Teleport strike for the player. Entry pays KI and plays the teleport clip. After waitTime,
 * ExecuteState moves the player once to the opponent's position plus an offset from
 * CalDashPosition. The state returns to idle after endTime. CanEnterState allows it only while the
 * opponent can be dash-attacked and KI covers the cost.
 */
using UnityEngine;

public class PlayerDashState2 : BasicState
{
    private PlayerControl _parent;

    private DashStateData stateData;
    private float _runStateTime;
    private bool isAtk;

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.dashStateData;
    }

    public override void EnterState()
    {
        _parent.animator.Play("Teleport");
        _runStateTime = 0;
        isAtk = false;

        _parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
        _parent.KI -= stateData.kiCost;
    }

    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }

    public override void ExecuteState()
    {
        if (!isAtk)
        {
            if (_runStateTime > stateData.waitTime)
            {
                Vector3 _pos = _parent._opponent._trans.position;
                Vector2 dashDistance = _parent.moveHandler.CalDashPosition(_pos);

                _pos.x += dashDistance.x;
                _pos.y += dashDistance.y;
                _parent._trans.position = _pos;
                _parent.UpdateFacingEnemy();

                // The combo clip plays only when the offset is mostly horizontal and positive,
                // such as (40, 10); otherwise the teleport clip keeps playing.
                if (Mathf.Abs(dashDistance.x) > Mathf.Abs(dashDistance.y))
                {
                    if (dashDistance.x > 0)
                    {
                        _parent.animator.Play("Atk_Combo_5");
                    }
                }
                isAtk = true;
            }
        }
        _runStateTime += Time.deltaTime;
    }


    public override bool CanEnterState()
    {
        if (_parent._opponent.canBeDashAtk && _parent.KI >= stateData.kiCost)
        {
            return true;
        }

        return false;
    }
}
