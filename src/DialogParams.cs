/*
 * Argument types passed through DialogManager.Show to BaseDialog.Setup: an empty base, which may
 * also be null, and subclasses carrying message text, amounts or button callbacks for particular
 * dialogs.
 */
using System;
using UnityEngine;

public class DialogParams
{

}

public class MessageDialogParams:DialogParams
{
    public string msg;
}

public class MessageWithOptionDialogParams : DialogParams
{
    public string msg;
    /// <summary>
    /// Run when the option button is pressed; BoosterDialog puts its ad flow here.
    /// </summary>
    public System.Action OnOptionButton;
    public System.Action OnBackButton;
    public string option;
    public string defaultOption;
}

public class BuyZeniDialogParams : DialogParams
{
    public int zeni;
}
public class BuyDiamondDialogParams : DialogParams
{
    public int diamond;
}

public class BuyStarterPackDialogParams : DialogParams
{
    public int zeni;
    public int diamond;
    public string fighter;
}

public class YesNoDialogParams : DialogParams
{
    public string msg;
    public System.Action OnYesOption;
    public System.Action OnNoOption;
}
