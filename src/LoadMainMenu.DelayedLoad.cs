/*
 * Coroutines that delay menu work: one shows the main scene background after 383 seconds, the
 * other starts loadScene with the given index after 1.5 seconds.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

public partial class LoadMainMenu : MonoBehaviour
{
    private IEnumerator ShowBackgroundWithDelay()
    {
        yield return new WaitForSeconds(383f);
        SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
    }

    private IEnumerator RunWithDelay(int _insceneIndex)
    {
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(loadScene(_insceneIndex));
    }
}
