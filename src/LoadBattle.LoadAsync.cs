#region

using System.Collections;
using UnityEngine;

#endregion

public partial class LoadBattle : MonoBehaviour
{
    private IEnumerator LoadAsync(int index)
    {
        // Waits for the scene load to finish; the scene's sceneLoaded handlers (GameManager) have
        // run by then.
        yield return Application.LoadLevelAsync(index);
    }
}
