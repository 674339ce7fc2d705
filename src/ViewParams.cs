/// <summary>
/// Passed from ViewManager to View.Setup each time a view spawns.
/// </summary>
public class ViewParams
{
}
