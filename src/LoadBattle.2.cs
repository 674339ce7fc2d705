#region

using System.Collections;
using UnityEngine;

#endregion

public partial class LoadBattle : MonoBehaviour
{
    private IEnumerator LoadAsync(int index)
    {
        var async = Application.LoadLevelAsync(index);
        // Waits for the scene load to finish, so OnLevelLoad runs only once the new scene is in
        // place.
        yield return async;
        Inst.OnLevelLoad();
    }
}
