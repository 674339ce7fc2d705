using UnityEngine;

/// <summary>
/// Base for full-screen views; ViewManager calls PreWalkOut, WalkOut, WalkedOut and SwitchingView
/// on leaving, then Setup, PreWalkIn, WalkIn and WalkedIn on entering.
/// </summary>
public class View : MonoBehaviour
{
    public ViewIndex viewID;
    /// <summary>
    /// ViewManager unloads these when the view leaves.
    /// </summary>
    public Texture2D[] texturesUnloadWhenDestroy;

    /**
    * The Function calling after the storyboard is performing walk in
    */
    public virtual void WalkedIn()
    {
    }
    
	/**
	* The function responsible to refresh its state
	* By default do nothing, should override if need to use
	*/
	public virtual void Refresh()
	{
	}
	
	/**
	* Perform backing resrources, current view is about to switch/walk out
	*/
	public void SwitchingView()
	{
	}

    /// <summary>
    /// ViewManager ignores the returned value.
    /// </summary>
    public virtual bool PreWalkIn()
    {
        return true;
    }
    
    public virtual bool PreWalkOut()
    {
        return true;
    }
	
	/**
	* The function responsible to init storyboard's properties
	*/
	public virtual void Setup(ViewParams viewParams)
	{
	}
    
    /**
    * The Function calling after the storyboard is performing walk out
    */
    public virtual void WalkedOut()
    {
    }

    /**
	* Animating storyboard walk in
    * Return the animation duration, for being wait before new storyboard perform walk in animation
    */
    public virtual float WalkIn()
    {
		return 0;
    }

    /**
	* Animating storyboard walk out
    * Return the animation duration, for being wait before new storyboard perform walk in animation
    */
    public virtual float WalkOut()
    {
		return 0;
    }

	public void ResetView()
	{
	}
}
