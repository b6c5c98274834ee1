/*
 * Declares the style window, which binds StyleWindowViewModel to the generic window base under the
 * Style window type.
 */
using System;
using GalraLio.MyGym;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
    public class StyleWindow : Window<StyleWindowViewModel>
    {
        public override WindowType Type => new WindowTypes.Style();
    }
}
