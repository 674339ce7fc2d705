/// <summary>
/// One daily task's progress number and claim status, saved in GameSaveData.dailyTask.
/// </summary>
public class DailyTaskData
{
    public int number { get; set; }

    public bool isClaimed { get; set; }
}
