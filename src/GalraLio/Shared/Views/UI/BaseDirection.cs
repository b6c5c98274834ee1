/*
 * Names the two base directions, vertical and horizontal, for UI views.
 */
namespace GalraLio.Shared.Views.UI
{
    public enum BaseDirection
    {
        Vertical,
        Horizontal
    }
}
