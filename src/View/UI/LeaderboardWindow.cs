/*
 * Leaderboard window bound to LeaderboardWindowViewModel that asks its view model to reload once
 * base Start setup has run.
 */
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI
{
    public class LeaderboardWindow : global::GalraLio.MyGym.View.UI.Windows.General.Window<global::GalraLio.MyGym.View.UI.LeaderboardWindowViewModel>
    {
        public override WindowType Type => new Leaderboard();
        
        protected override void Start()
        {
            base.Start();

            ViewModel.ReloadThis();
        }
    }
}
