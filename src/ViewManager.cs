/*
 * Switches the screen between pooled view prefabs, one at a time. Static SwitchView calls reach
 * the singleton's ChangeView, which stores the target, params and callback in fields and updates
 * the back history. It then runs a chain of named coroutines: the current view walks out, unloads
 * its listed textures and returns to the pool, and the target spawns off-screen, gets Setup and
 * walks in before the callback runs. Start first builds the prefab map and pool, then shows the
 * inspector-set currentViewIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class ViewManager : SingletonMono<ViewManager>
{	
	
	public ViewIndex currentViewIndex;
	/// <summary>
	/// History of the views that were left, newest last. It is static, so every instance shares it,
	/// and it is replaced when the default view is first shown.
	/// </summary>
	public static List<ViewIndex> stackView=new List<ViewIndex>();
	
	/// <summary>
	/// Far off along x, so a spawned view stays out of sight between Setup and walk in.
	/// </summary>
	Vector3 hidePosition = new Vector3(-1000000, 0, 0);
	Vector3 showPosition = Vector3.zero;
	Action switchViewAction;
	
	Dictionary<ViewIndex, string> dicPrefabPath;
	
	View currentView;
	View nextView;
	ViewParams viewParams;
	
	SpawnPool viewPool;
	
	#region Switch view
	
	public static void SwitchPrevious(ViewParams viewParams = null, Action switchAction = null)
	{
		// Needs a non-empty history. ChangeView sees that the target matches the newest entry and
		// pops it instead of pushing.
		SwitchView(stackView[stackView.Count - 1], viewParams, switchAction);
	}
	
	/// <summary>
	/// Clears the history before and after the switch (which records the view it leaves), so the
	/// target view becomes the new root and going back from it has nowhere to go.
	/// </summary>
	public static void BackEmptyWithView(ViewIndex viewID, ViewParams viewParams = null, Action switchAction = null)
	{
		stackView.Clear();
		SwitchView(viewID, viewParams, switchAction);
		stackView.Clear();
	}
	
	void ChangeView(ViewIndex viewIndex, ViewParams viewParams, Action switchAction)
	{
		// Stopping both named coroutines lets a new switch cut short one that is still running,
		// and its params and callback are overwritten too.
		StopCoroutine("ExecuteWalkIn");
		StopCoroutine("ExecuteWalkOut");
		currentViewIndex = viewIndex;
		this.viewParams = viewParams;
		switchViewAction = switchAction;
		
		// Save stack view
		if (stackView.Count > 0)
		{
			int currentIdx = stackView.Count - 1;
			// Switching to the newest entry counts as going back and pops it, and any other target
			// pushes the view being left. For example, Menu to Shop gives [Menu], then Shop to
			// Menu gives [].
			if (stackView[currentIdx] == currentViewIndex)
			{
				stackView.RemoveAt(currentIdx);
			}
			else
			{
				if (currentView != null)
				{
					stackView.Add(currentView.viewID);
				}
			}
		}
		else
		{
			if (currentView != null)
			{
				stackView.Add(currentView.viewID);
			}
		}
		
		// With no view on screen, as on the first switch, there is nothing to walk out, so the
		// target spawns at once.
		if (currentView == null)
		{
			ExecuteCreateNextView();
			return;
		}

		StartCoroutine("ExecuteWalkOut");
	}
	
	public static void SwitchView(ViewIndex viewID)
	{
		SingletonMono<ViewManager>.I.ChangeView(viewID, null, null);
	}
	
	public static void SwitchView(ViewIndex viewID, Action switchAction)
	{
		SingletonMono<ViewManager>.I.ChangeView(viewID, null, switchAction);
	}
	
	public static void SwitchView(ViewIndex viewID, ViewParams viewParams, Action switchAction = null)
	{
		SingletonMono<ViewManager>.I.ChangeView(viewID, viewParams, switchAction);
	}
	
	public static void SwitchView(Action switchAction)
	{
		SwitchView(ViewIndex.EmptyView, null, switchAction);
	}
	
	public static void RefreshView()
	{
		SingletonMono<ViewManager>.I.RefreshCurrentView();
	}
	
	void RefreshCurrentView()
	{
		if (currentView != null)
		{
			currentView.Refresh();
		}
	}
	
	#endregion
	
	#region Unity event functions
	
	void Start()
	{
		StartCoroutine(SwitchToDefaultView());
	}
	
	IEnumerator SwitchToDefaultView()
	{
		// dicPrefabPath and viewPool exist only after this runs, so a switch requested earlier
		// cannot spawn.
		yield return new WaitForEndOfFrame();
		
		dicPrefabPath = new Dictionary<ViewIndex, string>();
		
		stackView = new List<ViewIndex>();
		
		// Define all storyboards' paths
		dicPrefabPath[ViewIndex.EmptyView] = "EmptyView";
		dicPrefabPath[ViewIndex.MenuView] = "MenuView";
		dicPrefabPath[ViewIndex.ArcadeView] = "ArcadeView";
		dicPrefabPath[ViewIndex.VersusView] = "VersusView";
		dicPrefabPath[ViewIndex.PrepareFightView] = "PrepareFightView";
		dicPrefabPath[ViewIndex.SettingView] = "SettingView";
		dicPrefabPath[ViewIndex.CreditView] = "CreditView";
		dicPrefabPath[ViewIndex.PauseView] = "PauseView";
		dicPrefabPath[ViewIndex.HelpView] = "HelpView";
		dicPrefabPath[ViewIndex.SelectModeView] = "SelectModeView";
		dicPrefabPath[ViewIndex.ShopView] = "ShopView";
        dicPrefabPath[ViewIndex.RewardView] = "RewardView";
        dicPrefabPath[ViewIndex.IAPShopView] = "IAPShopView";
        dicPrefabPath[ViewIndex.TutorialView] = "TutorialView";
        dicPrefabPath[ViewIndex.CasinoView] = "CasinoView";
        dicPrefabPath[ViewIndex.UnlockFighterView] = "UnlockFighterView";
        
        // Init pool 
        viewPool = PathologicalGames.PoolManager.Pools["ViewManager"];
        
        SwitchView(currentViewIndex);
    }

    #endregion
	
    #region Walk Views
    
	IEnumerator ExecuteWalkIn()
	{
		// ChangeView later pushes the viewID stamped here onto the history when this view is left.
		currentView = nextView;
		
		currentView.viewID = currentViewIndex;
		nextView = null;
		
		currentView.PreWalkIn();
		
		PlaceViewInShowPosition(currentView);
		
		
		yield return new WaitForSeconds(currentView.WalkIn());
		
		currentView.WalkedIn();
		
		if (switchViewAction != null)
		{
			switchViewAction();
		}
	}
	
	IEnumerator ExecuteWalkOut()
	{
		
		currentView.PreWalkOut();
		
		yield return new WaitForSeconds(currentView.WalkOut());
		
		currentView.WalkedOut();
		
		yield return null;
		
		currentView.SwitchingView();
		
		yield return null;
		
		// Clean up the texture if any, to free up memory
		if (currentView != null)
		{
			// Listed textures are unloaded before the instance goes back to the pool for reuse.
			foreach (Texture2D texture in currentView.texturesUnloadWhenDestroy)
			{
				if (texture != null)
				{
					Resources.UnloadAsset(texture);
				}
			}
			viewPool.Despawn(currentView.transform);
		}
		// Cleared so that ChangeView treats the screen as empty until the next view walks in.
		currentView = null;
		
		yield return null;
		
		ExecuteCreateNextView();
		
		yield return null;
	}
    
    void ExecuteCreateNextView()
    {
        // viewIndex must have an entry in dicPrefabPath, since the indexer below throws for a
        // missing key.
        ViewIndex viewIndex = currentViewIndex;

        // A spawned view that has not yet walked in, left by an interrupted switch, goes back to
        // the pool first.
        if (nextView != null)
        {
            viewPool.Despawn(nextView.transform);
        }

        // Spawn next view
        nextView = viewPool.Spawn(dicPrefabPath[viewIndex]).GetComponent<View>();

        // A prefab without a View component logs an error and ends the switch here.
        if (nextView == null)
        {
            Debug.LogError("[ViewManager] Not found " + viewIndex.ToString());
            return;
        }
		
		// The view is set up off-screen with the viewParams from the latest ChangeView.
		PlaceViewInHidePosition(nextView);
		
		nextView.Setup(viewParams);
		
		StartCoroutine("ExecuteWalkIn");
    }
	
	#endregion
	
	#region Utils
	
	void PlaceViewInShowPosition(View view)
	{
		view.transform.SetParent(this.gameObject.transform);
		view.transform.localScale = Vector3.one;
		view.transform.localPosition = showPosition;
	}
	
	void PlaceViewInHidePosition(View view)
	{
		view.transform.SetParent(this.gameObject.transform);
		view.transform.localScale = Vector3.one;
		view.transform.localPosition = hidePosition;
	}
	
	#endregion
}
