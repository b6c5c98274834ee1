/*
 * Lists the offset modes for UI views, either none or circular.
 */
namespace GalraLio.Shared.Views.UI
{
    public enum Offset
    {
        None,
        Circular
    }
}
