/*
 * Defines the HQ window type and its options. When options are parsed, the NewTrainersAvailable
 * flag is copied onto the view model. The default options are a fresh instance whose flag is
 * false.
 */
using System;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.View.UI
{
	[RequireComponent(typeof(UIGenericView))]
	public class HqWindow : Window<HqViewModel, HqWindowOptions>
	{
		public override WindowType Type => new HQ();
		protected override HqWindowOptions DefaultOptions => new HqWindowOptions();

		protected override void ParseOptions(HqWindowOptions options)
		{
			ViewModel.NewTrainersAvailable = options.NewTrainersAvailable;
		}
	}

	public class HqWindowOptions : IWindowOptions
	{
		public bool NewTrainersAvailable { get; set; }
	}
}
