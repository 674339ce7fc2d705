/*
 * Activates the UIList entry matching the chosen screen and deactivates every other entry.
 */
using UnityEngine;

public class UI2DManager : SingletonMono<UI2DManager>
{
	public GameObject[] UIList;

	public enum UI2D
	{
		MENU,
		ARCADE,
		VERSUS,
		SHOP,
		SELECTMODE
	}

	public void ShowUI(UI2D ui)
	{
		int max = UIList.Length;
		// Enum value indexes UIList, e.g. SHOP (3) shows UIList[3].
		int id = (int)ui;
		for (int i = 0; i < max; ++i)
		{
			UIList [i].SetActive (i == id);
		}
	}
}
