/*
 * Pooled list view: items are created from itemPrefab under itemsRoot and kept in itemsAll, and
 * UpdateItemsCount shows the first count of them as items, grows the pool when it is short and
 * resizes the grid container. Item clicks go through OnItemClick into SetSelectedItem, which marks
 * the matching active item selected and, when asked, raises OnItemSelected_Callback through the
 * overridable OnItemSelectionUpdate. itemsRoot is not assigned here, so a subclass must set it
 * before any items are created.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GalraLio.Utils;

namespace GalraLio.MyGym.View.UI.Base
{
    public abstract class UIBaseViewList<T> : UIBaseView
        where T : UIBaseViewListItem
    {
        public delegate void OnItemSelectedDelegate(T item);

        protected Transform itemsRoot;

        public GameObject itemPrefab;

        [HideInInspector]
        public OnItemSelectedDelegate OnItemSelected_Callback;
        [HideInInspector]
        public List<T> items = new List<T>();

        /// <summary>
        /// Every item ever created; the pool never shrinks, and hidden items are kept for reuse.
        /// </summary>
        private List<T> itemsAll = new List<T>();
        public T selectedItem { get; private set; }

        /// <summary> Вызывает SetSelected и UpdateSelectection .<para></para></summary>
        public void SetSelectedItem(T item, bool needUpdate)
        {
            selectedItem = item;
            UpdateSelectection(needUpdate);
        }

        public void UpdateItemsCount(int count)
        {
            if (items.Count == count)
            {
                MakeSizeGood();
                return;
            }

            // Example: with a pool of 5 and a count of 8, item_5 to item_7 are created, then all
            // are hidden and the first 8 shown; a count of 3 creates none and leaves items 3 and 4
            // hidden.
            if (itemsAll.Count < count)
            {
                var difference = count - itemsAll.Count;
                for (int i = 0; i < difference; i++)
                {
                    CreateNewItem();
                }
            }

            items.Clear();
            foreach (var item in itemsAll)
            {
                item.gameObject.SetActive(false);
            }
            for (int i = 0; i < count; i++)
            {
                var t = itemsAll[i];
                t.gameObject.SetActive(true);
                items.Add(itemsAll[i]);
            }

            MakeSizeGood();
        }

        private void MakeSizeGood()
        {
            var grid = itemsRoot.GetComponent<GridLayoutGroup>();
            float cellSizeHeight = grid.cellSize.y;
            float spacingY = grid.spacing.y;
            int constraintCount = grid.constraintCount;
            // Rows are ceiling(count / constraintCount): 7 items with constraintCount 3 give
            // (7+2)/3 = 3 rows, and with cell height 100 and spacing 10 the height is 300 + 10×4 =
            // 340.
            int height = (items.Count + constraintCount - 1) / constraintCount;
            float newHeight = cellSizeHeight * height + spacingY * (height + 1);
            itemsRoot.rectTransform().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);
            // Needs a GridLayoutGroup on itemsRoot and a ScrollRect above it, since First throws
            // on an empty result; scrolling is then stopped and the content moved back to anchored
            // position zero.
            var scrollRect = (itemsRoot.GetComponentsInParent<ScrollRect>(true)).First();
            scrollRect.StopMovement();
            itemsRoot.rectTransform().anchoredPosition = Vector2.zero;
        }

        protected virtual T CreateNewItem()
        {
            // The name uses the pool size before the add, so names run item_0, item_1 and so on;
            // idx is left at its default, so GetItemByIndex depends on subclasses setting it.
            T item = InstantiatePrefab<T>(itemPrefab, itemsRoot, "item_" + itemsAll.Count);
            item.OnClickCallback = OnItemClick;
            item.selected = false;
            itemsAll.Add(item);
            return item;
        }

        private void OnItemClick(UIBaseViewListItem item)
        {
            SetSelectedItem(item as T, true);
        }

        /// <summary> Если требуется л.обновление то реагирует на 
        /// событие смены выбора 
        /// наследника .<para></para></summary>
        protected void UpdateSelectection(bool needUpdate)
        {
            SetSelected(selectedItem);
            if (needUpdate)
                OnItemSelectionUpdate();
        }

        /// <summary> Наследник может сделать действия 
        /// после обновления выбора 
        /// (отобразить выбор 
        /// аватарчика на шмотках и тп)  .<para></para></summary>
        protected virtual void OnItemSelectionUpdate()
        {
            if (OnItemSelected_Callback != null)
                OnItemSelected_Callback(selectedItem);
        }


        private void SetSelected(UIBaseViewListItem item)
        {
            // Only active items are updated, compared by reference; a null selection clears them
            // all.
            foreach (var e in items)
            {
                e.selected = (item == (e as UIBaseViewListItem));
            }
        }
        public T GetItemByIndex(int index)
        {
            // Matches the idx field, not the list position, and returns null when no item has that
            // value.
            return itemsAll.FirstOrDefault(item => item.idx == index);
        }
    }

    /// <summary>
    /// Может реагировать на действия пользователя.<para></para>
    /// </summary>
    public class UIBaseViewListItem : UIGenericMonoBehaviour
    {
        public delegate void OnUIBaseViewListItemClickDelegate(UIBaseViewListItem item);

        /// <summary>
        /// Индекс элемента в списке.<para></para>
        /// </summary>
        [HideInInspector]
        public int idx = 0;

        [HideInInspector]
        public OnUIBaseViewListItemClickDelegate OnClickCallback;

        protected string buyButtonAlias = null;

        protected void Awake()
        {
            if (buyButtonAlias == null)
            {
                // Without buyButtonAlias, the first Button on this object or its children triggers
                // the click; with it, the generic view's button of that alias does, so the alias
                // must be set before Awake runs.
                var b = GetComponentInChildren<UnityEngine.UI.Button>();
                if (b != null)
                    b.onClick.AddListener(() =>
                {
                    if (OnClickCallback != null)
                        OnClickCallback(this);
                });
            }
            else
            {
                genericView.SetButtonCallback(buyButtonAlias, () =>
                {
                    OnClickCallback(this);
                });
            }
        }

        public virtual bool selected { get; set; }
    }
}
