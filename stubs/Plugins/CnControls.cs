// Stands in for CnControls: the game imports the namespace and uses none of its types.
namespace CnControls
{
    // Only so that the namespace exists.
    public static class CnInputManager
    {
    }
}
