/*
 * Keeps a stack of pooled dialogs, spawning each from the DialogManager pool on Show and placing
 * it under this object. The newest dialog is current; Hide accepts only the current one, despawns
 * it, unloads its listed textures and makes the dialog below current again, calling WalkIn on it.
 * Static Show and Hide wrappers route through the singleton instance, and Init runs at the end of
 * the first frame, so dialogs can be shown only after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogManager : SingletonMono<DialogManager>
{
    /// <summary>
    /// Maps each DialogIndex to its pool prefab name; an index with no entry makes ShowDialog throw
    /// on lookup.
    /// </summary>
    Dictionary<DialogIndex, string> _prefabNames;
    /// <summary>
    /// Open dialogs in show order; when it is non-empty, its last entry is always currentDialog.
    /// </summary>
    List<BaseDialog> _dialogStack;
    BaseDialog currentDialog;
    PathologicalGames.SpawnPool DMSpawnPool;

    public static BaseDialog CurrentDialog()
    {
        return SingletonMono<DialogManager>.I.currentDialog;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Init is deferred to the end of the first frame; Show calls before then find no pool and
        // no prefab table.
        yield return new WaitForEndOfFrame();
        Init();
    }

    void Init()
    {
        DMSpawnPool = PathologicalGames.PoolManager.Pools["DialogManager"];
        _prefabNames = new Dictionary<DialogIndex, string>();        
        _prefabNames[DialogIndex.MessageDialog] = "MessageDialog";
        _prefabNames[DialogIndex.ExitGameDialog] = "ExitGameDialog";
        _prefabNames[DialogIndex.DailyLoginDialog] = "DailyLoginDialog";
        _prefabNames[DialogIndex.BuyZeniDialog] = "BuyZeniDialog";
        _prefabNames[DialogIndex.MessageWithOptionDialog] = "MessageWithOptionDialog";        
        _prefabNames[DialogIndex.BuyDiamondDialog] = "BuyDiamondDialog";
        _prefabNames[DialogIndex.BuyStarterPackDialog] = "BuyStarterPackDialog";
        _prefabNames[DialogIndex.BuyComboPack1Dialog] = "BuyComboPack1Dialog";
        _prefabNames[DialogIndex.BuyComboPack2Dialog] = "BuyComboPack2Dialog";
        _prefabNames[DialogIndex.YesNoDialog] = "YesNoDialog";
        _prefabNames[DialogIndex.BoosterDialog] = "BoosterDialog";        
        _prefabNames[DialogIndex.AchievementDialog] = "AchievementDialog";
        _prefabNames[DialogIndex.BuyPoorComboPack1Dialog] = "BuyPoorComboPack1Dialog";
        _prefabNames[DialogIndex.BuyPoorComboPack2Dialog] = "BuyPoorComboPack2Dialog";
        _dialogStack = new List<BaseDialog>();
        currentDialog = null;
    }
    #region Show
    public static void Show(DialogIndex dialogID)
    {
        Show(dialogID, null);
    }

    public static void Show(DialogIndex dialogID, DialogParams @params)
    {
        SingletonMono<DialogManager>.I.ShowDialog(dialogID, @params);
    }
    void ShowDialog(DialogIndex dialogId, DialogParams _params)
    {
        // The name lookup needs the key to be registered in Init; the null check only catches a
        // prefab lacking a BaseDialog component.
        BaseDialog dialog = DMSpawnPool.Spawn(_prefabNames[dialogId]).gameObject.GetComponent<BaseDialog>();
        if (dialog == null)
        {
            Debug.LogError("View prefab not found " + dialogId.ToString());
            return;
        }
        // Reparenting under the manager and resetting scale and position undoes whatever transform
        // the pooled instance kept.
        dialog.transform_.SetParent(gameObject.transform);
        dialog.transform_.localScale = Vector3.one;
        dialog.transform_.localPosition = Vector3.zero;
        dialog.dialogID = dialogId;
        // Setup runs before this dialog is pushed and made current, so a dialog shown from inside
        // Setup is pushed first and ends up beneath this one.
        dialog.Setup(_params);
        _dialogStack.Add(dialog);
        currentDialog = dialog;
        // Started by name after currentDialog is set, so WalkIn runs on the new dialog.
        StartCoroutine("ExecuteWalkIn");
    }
    #endregion

    #region Hide
    public static void Hide()
    {
        HideAndRun(SingletonMono<DialogManager>.I.currentDialog, null);
    }

    public static void Hide(BaseDialog dialog)
    {
        HideAndRun(dialog, null);
    }

    /// <summary>
    /// The callback runs only if the dialog is actually hidden; a null or non-current dialog
    /// returns before it.
    /// </summary>
    public static void HideAndRun(BaseDialog dialog, System.Action callback)
    {
        SingletonMono<DialogManager>.I.HideDialogAndRun(dialog, callback);
    }

    void HideDialogAndRun(BaseDialog dialog, System.Action action)
    {
        if (dialog == null)
        {
            return;
        }

        // Only the top of the stack can be hidden; any other dialog is logged and left open.
        if (dialog != currentDialog)
        {
            Debug.LogError("[DialogManager] Hide wrong dialog!!!");
            Debug.LogError("Current dialog: " + ((currentDialog == null) ? DialogIndex.None : currentDialog.dialogID));
            Debug.LogError("Hide dialog: " + dialog.dialogID);
            return;
        }

        // StartCoroutine runs the body up to its first yield at once, so WalkOut reaches the
        // dialog being hidden before currentDialog moves down the stack.
        StartCoroutine(ExecuteWalkOut());
        _dialogStack.Remove(dialog);
        // Despawn is skipped when the pool no longer tracks the object.
        if (DMSpawnPool.IsSpawned(dialog.gameObject.transform))
            DMSpawnPool.Despawn(dialog.gameObject.transform);
        Resources.UnloadUnusedAssets();
        if (currentDialog != null)
        {
            // currentDialog still refers to the hidden dialog here, so these are its textures; a
            // second unused-asset sweep follows the explicit unloads.
            for (int i = 0; i < currentDialog.texturesUnloadWhenDestroy.Count; i++)
            {
                if (currentDialog.texturesUnloadWhenDestroy[i] != null)
                {
                    Resources.UnloadAsset(currentDialog.texturesUnloadWhenDestroy[i]);
                }
            }
            Resources.UnloadUnusedAssets();
        }
        // With the stack empty no dialog is current, so a second Hide is a silent no-op.
        if (_dialogStack.Count > 0)
        {
            // The dialog underneath becomes current again and walks in.
            currentDialog = _dialogStack[_dialogStack.Count - 1];
            StartCoroutine("ExecuteWalkIn");
        }
        else
        {
            currentDialog = null;
        }
        if (action != null)
        {
            action();
        }
    }
    #endregion

    IEnumerator ExecuteWalkIn()
    {
        if (currentDialog != null)
        {
            currentDialog.WalkIn();
        }
        yield break;
    }

    IEnumerator ExecuteWalkOut()
    {
        if (currentDialog != null)
        {
            currentDialog.WalkOut();
        }
        yield break;
    }
}
