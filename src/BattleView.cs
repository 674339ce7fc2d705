/*
 * A View subclass with no members, so it keeps every default View hook.
 */
using UnityEngine;

public class BattleView : View {
}
