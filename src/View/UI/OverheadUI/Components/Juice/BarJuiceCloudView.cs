/*
 * Fills a fixed set of cells from a list of stored items. The cloud is shown only while the list
 * has entries, and cell i shows item i's icon and count. The button is exposed through btn for the
 * owner to wire up.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.OverheadUI.Components.Juice
{
    /// <summary>
    /// The cloud over the juice bar with the juices that are ready; a tap claims them.
    /// </summary>
    public class BarJuiceCloudView : MonoBehaviour
    {
        [SerializeField] protected Button button;
        [SerializeField] protected GameObject cloud;
        [SerializeField] protected JuicerOrderIconItem[] cells = new JuicerOrderIconItem[0];

        public Button btn => button;

        public List<StorageItemInfo> items
        {
            set
            {
                cloud.SetActive(value.Count > 0);
                for (int i = 0; i < cells.Length; i++)
                {
                    // Cells past the list's end are switched off but keep their old sprite and
                    // amount. Items past the cell count are not shown, so 5 items with 3 cells
                    // shows only the first 3.
                    cells[i].isOn = i < value.Count;
                    if (i < value.Count)
                    {
                        cells[i].sprite = value[i].id.GetIcon();
                        cells[i].amount = value[i].count.ToString();
                    }
                }
            }
        }

        [Serializable]
        public class Holder : OverheadIconInstanceHolder<BarJuiceCloudView>
        {
        }
    }
}
