/*
 * Settings window that reopens on the General tab each time it is shown.
 */
using System;
using JetBrains.Annotations;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.General
{
    public class SettingsWindow : Window<SettingsWindowViewModel>
    {
        public enum Tab
        {
            General,
            Privacy,
            BeltatorTeam,
            Localization
        }
        
        
        public  override WindowType Type => new WindowTypes.Settings ();

        public override void Show(bool show)
        {
            if (show)
            {
                // The view model stores the tab as an int, so the order of the enum sets the tab
                // indices; the reset happens before base.Show, so the window appears already on
                // General.
                ViewModel.Tab = (int)Tab.General;
            }
            base.Show(show);
        }
    }
}
