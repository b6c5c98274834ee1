/*
 * Shared flag recording whether the zoomed-out global view is active.
 */
namespace GalraLio.MyGym.View.CameraHelpers
{
    public class GlobalViewData
    {
        public bool IsGlobalViewEnabled { get; set; }
    }
}
