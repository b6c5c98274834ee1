/*
 * Options for the locked window; either nullable lock may be left unset.
 */
using System;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    public class ChristmasGiftLockedWindowOptions : IWindowOptions
    {
        public int? LevelLock { get; set; }
        public DateTime? TimeLock { get; set; }
    }
}
