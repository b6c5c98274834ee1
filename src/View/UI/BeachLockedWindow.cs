/*
 * A FeatureLockedWindow that identifies itself with the BeachLocked window type.
 */
namespace GalraLio.MyGym.View.UI
{
	public class BeachLockedWindow : FeatureLockedWindow
	{
		public override WindowType Type
		{
			get
			{
				return new GalraLio.MyGym.View.UI.WindowTypes.BeachLocked();
			}
		}
	}
}
