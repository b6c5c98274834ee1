/*
 * Shows the shop window and turns its options into view model calls: ParseOptions opens the sport
 * resource list, one chosen category or the category overview, and then queues a scroll to the
 * wanted entry. The scroll target comes from finding an entry in a data table and turning its
 * index into a fraction of the table's length, and a coroutine applies it one frame later. The
 * back action moves from a category to the overview before it closes the window. Hiding the window
 * resets the view model, so the next opening starts empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.Windows.Customize;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.Windows
{
    public class ShopWindow : Window<ShopWindowViewModel, ShopWindowOptions>
    {
        [SerializeField, EditorAssigned]
        protected GridLayoutGroup grid;
        
        public override WindowType Type { get { return new XShop(); }}
        protected override bool NeedInitDealy { get { return true; } }

        /// <summary>
        /// Only scrolling is set here, to unlocked; every other option keeps its type default.
        /// </summary>
        protected override ShopWindowOptions DefaultOptions
        {
            get
            {
                var options = new ShopWindowOptions();
                options.ScrollLocked = false;
                return options;
            }
        }

        protected override void CheckLayout()
        {
            var padding = grid.padding.left;
            var rect = grid.GetComponent<RectTransform>().rect;
            var cellSize = grid.cellSize.x;
            var w = rect.height - padding * 2;
        }

        protected override void ParseOptions(ShopWindowOptions options)
        {
            // An active resource takes priority over Category. The early return skips the
            // ScrollLocked assignment below, so in this case that flag keeps its previous value.
            if (options.ShowResource != null && options.ShowResource.IsActive)
            {
                ViewModel.ShowCategory(ShopItemType.SportResources);
                var pos = PositionOfSportResource(options.ShowResource);
                StartCoroutine(ScrollToPos(pos));
                return;
            }

            if (options.Category != ShopItemType.None)
            {
                ViewModel.ShowCategory(options.Category);
                // When no estate type is given, PositionOfEstateType returns 0, which is the start
                // of the list.
                var pos = PositionOfEstateType(options.ShowEstateType);
                StartCoroutine(ScrollToPos(pos));
            }
            else
            {
                ViewModel.ShowCategories();
            }
            ViewModel.ScrollLocked = options.ScrollLocked;
        }

        public override void OnCancelPressed()
        {
            // The first back press returns from an open category to the overview, and only a press
            // on the overview closes the window.
            if (!ViewModel.CategoriesShown)
            {
                ViewModel.ShowCategories();
            }
            else base.OnCancelPressed();
        }
        
        private float PositionOfEstateType(EstateType estateType)
        {
            if (estateType == null)
                return 0;
            return PositionOf(estateType.id, DataTables.instance.shopEquip, (id, item) => id == item.Id);
        }

        private float PositionOfSportResource(StorableType resource)
        {
            return PositionOf(resource, DataTables.instance.sportResources, (id, item) => id == item.Id);
        }

        private float PositionOf<T1, T2>(T1 id, T2[] table, Func<T1, T2, bool> equal)
        {
            var pos = 0f;
            for (int i = 0; i < table.Length; i++)
            {
                if (equal(id, table[i]))
                {
                    // The index before the match is used. With 5 entries and a match at index 3
                    // this gives 2 / 4 = 0.5. A match at index 0 gives -1 / 4, which Math.Max
                    // clamps to 0.
                    return Math.Max(0, (i - 1) / (float) (table.Length - 1));
                }
            }
            // When nothing matches, the position stays 0.
            return pos;
        }
        
        private float PositionOf<T1, T2>(T1 id, Dictionary<T1, T2> table, Func<T1, KeyValuePair<T1, T2>, bool> equal)
        {
            var pos = 0f;
            var i = 0;
            foreach (var keyValuePair in table)
            {
                if (equal(id, keyValuePair))
                {
                    // Unlike the array overload, this one uses the matching index itself: index 2
                    // of 5 entries gives 2 / 4 = 0.5.
                    return i / (float)(table.Count - 1);
                }
                i++;
            }
            return pos;
        }

        private IEnumerator ScrollToPos(float pos)
        {
            // This waits one frame, so the position is set after ShowCategory has filled the item
            // list and reset ScrollPosition to 0.
            yield return null;
            ViewModel.ScrollPosition = pos;
        }

        protected override void OnHide()
        {
            base.OnHide();
            // ShowCategories sets CategoriesShown to true, and the next two lines clear the items
            // and set it back to false. With no current category either, SpinnerVisible is true
            // until a category or the overview is shown again.
            ViewModel.ShowCategories();
            ViewModel.CurrentItems.Clear();
            ViewModel.CategoriesShown = false;
        }
    }
}
