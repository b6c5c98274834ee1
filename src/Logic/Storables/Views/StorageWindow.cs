/*
 * Declares the storage window: it binds to StorageWindowViewModel, reports the Storage window type
 * and uses no LeanTween transition.
 */
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Logic.Storables.Views {
	public class StorageWindow : Window<StorageWindowViewModel> {
		public override LeanTweenType? TweenType => LeanTweenType.notUsed;

		public override WindowType Type => new View.UI.WindowTypes.Storage();
	}
}
