/*
 * Holds the UI references for one daily task row, which DailyTaskPanel fills and wires.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskItem : MonoBehaviour
{
    public GameObject OBJ_ZENIE;
    public GameObject OBJ_DIAMOND;
    public Text LBL_TASK_DESCRIPTION;
    public Text LBL_TASK_PROGRESS;
    public Text LBL_REWARD;
    public Text LBL_CLAIM;
    public Button BTN_CLAIM;
}
