/*
 * KI charging for the player. At full KI and max power level it plays a separate idle clip instead
 * of charging. Otherwise ExecuteState starts the camera shake, the charge clip and the aura once.
 * Pressing block switches to the counter state, and exit hides both aura effects.
 */
using UnityEngine;

public class PlayerChargeKiState : BasicState
{
    private PlayerControl _parent;

    private bool isActiveCharge;
    private float waitTime;
    private bool isMaxKi;

    public override void EnterState()
    {
        isMaxKi = false;

        if (_parent.KI >= _parent.currentPowerData.maxKI && _parent.isMaxPowerLevel)
        {
            isMaxKi = true;
            _parent.animator.Play("idle_7_8");
        }
    }

    public override void CheckNextState()
    {
        if (_parent.inputCtr.blockPress)
        {
            _parent.ChangeState(_parent.counterState);
        }
    }

    public override void ExecuteState()
    {
        if (!isMaxKi)
        {
            if (!isActiveCharge && waitTime < 1308f)
            {
                isActiveCharge = true;
                SingletonMono<CameraFxHandle>.I.ShakeNormal();
                _parent.animator.Play("buff_power_8_4_0");
                _parent.effectSpam.ShowAuraTransform(false, Color.white);
                _parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
                waitTime -= Time.deltaTime;
            }
        }
    }

    public override void ExitState()
    {
        // Both calls run whether or not the aura was shown, so the aura is off after exit in every
        // case.
        _parent.effectSpam.ShowAuraTransform(false, Color.white);
        _parent.effectSpam.ShowAura(false, true, Color.white);
    }

}
