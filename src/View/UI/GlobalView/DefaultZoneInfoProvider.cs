/*
 * Provider whose name key and Name are both empty, so Name skips Loc.Get.
 */
namespace GalraLio.MyGym.View.UI.GlobalView
{
    public class DefaultZoneInfoProvider : ZoneInfoProvider
    {
        protected override string ZoneNameKey => string.Empty;
        public override string Name => string.Empty;
    }
}
