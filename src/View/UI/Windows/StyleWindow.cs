using System;
using MyGym.FileSystem.AddressablesTest;
using GalraLio.MyGym;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Scheduling.Workflows;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Strange.Signals.Game;
using GalraLio.MyGym.Logic.AdvancementSystem;
using GalraLio.MyGym.Logic.Equipment.Game;
using GalraLio.MyGym.Logic.Equipment.Game.Items;
using GalraLio.MyGym.Logic.Equipment.Game.Models;
using GalraLio.MyGym.Logic.Equipment.Shop;
using GalraLio.MyGym.Logic.Equipment.Shop.Models;
using GalraLio.MyGym.Logic.Skins;
using GalraLio.MyGym.Logic.Skins.ApparelParts;
using GalraLio.MyGym.View.Game.Customization.Generic;
using GalraLio.MyGym.View.UI.Helpers.Extensions;
using GalraLio.MyGym.View.UI.Screens;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.Windows.Style;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
    /// <summary>
    /// Binds the Style window type to StyleWindowViewModel. It adds no options or tween overrides.
    /// </summary>
    public class StyleWindow : Window<StyleWindowViewModel>
    {
        public override WindowType Type => new WindowTypes.Style();
    }
}
