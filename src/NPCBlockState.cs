using UnityEngine;
/// <summary>
/// Held for the block time the AI sets; when it runs out the task ends and the npc goes idle.
/// </summary>
public class NPCBlockState : BasicState {

	NpcControl _parent;
	float blockTime;

	public NPCBlockState (NpcControl fighter) {
		_stateID = StateID.BlockStateID;
		_parent = fighter;
	}
	/// <summary>
	/// The AI calls this before entering the state and again while blocking, so EnterState leaves
	/// the time as set.
	/// </summary>
	public void SetBlockTime (float time) {
		blockTime = time;
	}
	/// <summary>
	/// Called while blocking, so the fighter turns to face the enemy at once.
	/// </summary>
	public override void ReloadState (ReloadStateParam reloadData = null) {
		_parent.ForceFacingEnemy ();
	}
	public override void EnterState () {
		_parent.audioHandle.PlaySound (SoundIndex.JUMP);
		_parent.animator.Play ("Block");
	}
	public override void ExecuteState () {
		blockTime -= Time.deltaTime;
	}
	public override void CheckNextState () {
		if (blockTime <= 0) {
			_parent.aiControl.EndCurrentTask ();
		} else {
			_parent.aiControl.BlockStateThinking ();
		}
	}
}
