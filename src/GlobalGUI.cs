/*
 * Singleton exposing the shared loading views, cheat overlay object and grayscale material.
 */
using UnityEngine;

public class GlobalGUI : SingletonMono<GlobalGUI> 
{
	public LoadBattle loadBattle;
	public LoadMainMenu loadMainMenu;
    public LoadUIView loadUIView;

    public GameObject cheatMask;

	public Material GrayscaleMaterial;
}
