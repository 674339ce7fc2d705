/*
 * Subclasses View without adding or overriding any members.
 */
using UnityEngine;

public class EmptyView : View
{

}
