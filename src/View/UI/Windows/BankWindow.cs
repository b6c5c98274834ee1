/*
 * Hosts the bank view model. Opening it shows packs for the requested currency, FitBucks by
 * default, and then, unless told otherwise, checks the network and closes itself when the status
 * is not OK. CheckLayout sizes the item grid into three columns and two rows.
 */
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Network;

namespace GalraLio.MyGym.View.UI.Windows
{
	public class BankWindow : Window<BankViewModel, BankWindowOptions>
	{
		public override WindowType Type
		{
		    get { return new Bank(); }
		}
		
		public override LeanTweenType? TweenType
		{
		    get { return LeanTweenType.notUsed; }
		}

	    [SerializeField, EditorAssigned]
		private bool resizeItems = true;

		protected override BankWindowOptions DefaultOptions
		{
			get
			{
				return new BankWindowOptions
				{
					Currency = CurrencyType.FitBucks
				};
			}
		}

		protected override void ParseOptions(BankWindowOptions options)
		{
			if (ViewModel == null) return;
			
			ViewModel.Show(options.Currency, options.FreeAmount);
			
			if(options.DoNotCheckInternet) return;
            // A failed check closes the window through the background-click path after the list
            // has already been filled.
            if (ViewModel.CheckAndReportNetworkState()) return;

            OnBackgroundClick();
		}

		protected override void CheckLayout()
		{
			if (!resizeItems) return;

			var grid = GetComponentInChildren<GridLayoutGroup>();
			int borderWidth = grid.padding.left;
			var rect = grid.GetComponent<RectTransform>().rect;
			// The left padding serves as every gap: four gaps across three columns and three gaps
			// down two rows. A 1000 by 600 rect with padding 20 gives cells of (1000-80)/3 ≈ 306.7
			// by (600-60)/2 = 270.
			float cellWidth = (rect.width - borderWidth * 4) / 3.0f;
			float cellHeight = (rect.height - borderWidth * 3) / 2.0f;
			grid.cellSize = new Vector2 (cellWidth, cellHeight);
		}
	}
}
