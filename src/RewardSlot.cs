/// <summary>
/// One reward slot with its number and claim status.
/// </summary>
public class RewardSlot
{
    public int number { get; set; }

    public bool isClaimed { get; set; }
}
