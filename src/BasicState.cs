using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// State base super class
/// </summary>
public abstract class BasicState
{
	protected StateID _stateID;

	protected BasicState ()
	{
	}

	public StateID ID {
		get {
			return _stateID;
		}
	}

	//virtual methods protect against the lack of implementation of subclass

	public virtual void LoadData ()
	{
	}

	/// <summary>
	/// Checks the next state.
	/// </summary>
	public virtual void CheckNextState ()
	{
	}

	/// <summary>
	/// Subclasses cast reloadData to the matching subclass such as AtkReloadParam. It defaults to
	/// null, so overrides must handle the no-parameter case.
	/// </summary>
	public virtual void ReloadState(ReloadStateParam reloadData = null){
	}

	/// <summary>
	/// Executes the state.
	/// </summary>
	public virtual void ExecuteState ()
	{
	}

	/// <summary>
	/// Exits the state.
	/// </summary>
	public virtual void ExitState ()
	{
	}

	/// <summary>
	/// Enters the state.
	/// </summary>
	public virtual void EnterState ()
	{
	}

	/// <summary>
	/// Defaults to allowing entry. Overrides can refuse a transition into this state.
	/// </summary>
	public virtual bool CanEnterState ()
	{
		return true;
	}
}

/// <summary>
/// Stands for no state: it has NullStateID and inherits every no-op method.
/// </summary>
public class NullState : BasicState
{
	public NullState ()
	{
		this._stateID = StateID.NullStateID;
	}
}

/// <summary>
/// Empty base for the data passed to ReloadState; each subclass carries the flags for one kind of
/// state.
/// </summary>
public class ReloadStateParam {
}

public class AtkReloadParam : ReloadStateParam {
	public bool isHitOP;
	public bool isHitBlock;

	public AtkReloadParam(bool isHitOP_, bool isHitBlock_){
		isHitOP = isHitOP_;
		isHitBlock = isHitBlock_;
	}
}

public class SuperSkillReloadParam : ReloadStateParam {
	public bool isEndSkill;
	public bool isHitSuperSkill;
	public bool isLosehitFight;

	public SuperSkillReloadParam(bool isEndSkill_ = false, bool isHitSuperSkill_ = false, bool isLosehitFight_ = false){
		isEndSkill = isEndSkill_;
		isHitSuperSkill = isHitSuperSkill_;
		isLosehitFight = isLosehitFight_;
	}
}

/// <summary>
/// Unlike the other parameters it has no constructor, so both flags start false unless set.
/// </summary>
public class GrabReloadParam : ReloadStateParam {
	public bool isGrab;
	public bool isGrabAtk;
}
