/*
 * Keeps a pool of list items built from itemPrefab under itemsRoot. itemsAll holds every item ever
 * created, and items holds the first count of them, which are the active ones. Clicking an item
 * selects it, updates the selected flag of each active item and calls OnItemSelected_Callback.
 */
namespace GalraLio.MyGym.View.UI.Base
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class UIViewList<T> : UIGenericMonoBehaviour where T : UIBaseViewListItem
	{
		public delegate void OnItemSelectedDelegate( T item );

		[HideInInspector]
		public Transform itemsRoot;
		
		public GameObject itemPrefab;

		[HideInInspector]
		public List<T> items = new List<T>();

		private List<T> itemsAll = new List<T> ();

		private T _selectedItem;
		public T selectedItem
		{
			get
			{
				return this._selectedItem;
			}
		}
		[HideInInspector]
		public OnItemSelectedDelegate OnItemSelected_Callback;

		public void SetSelectedItem(T item, bool needUpdate) {
			this._selectedItem = item;
			this.UpdateSelectection(needUpdate);
		}

		/// <summary>
		/// Grows the pool when needed but never destroys items. With a pool of 5 and count 3, items
		/// 0-2 are active and 3-4 hidden; count 7 then creates item_5 and item_6. The selected item
		/// is not cleared when it gets hidden.
		/// </summary>
		public virtual void UpdateItemsCount(int count)
		{
			if( this.items.Count == count )
			{
				return;
			}

			if (this.itemsAll.Count < count) {
				int num = count - this.itemsAll.Count;
				for (int i = 0; i < num; i++) {
					this.CreateNewItem();
				}
			}

			this.items.Clear ();

			foreach (T current in this.itemsAll) 
			{
				current.gameObject.SetActive(false);
			}

			for (int j = 0; j < count; j++) 
			{
				T item = itemsAll[j];
				item.gameObject.SetActive(true);
				this.items.Add(itemsAll[j]);
			}
		}

		protected virtual T CreateNewItem()
		{
			// The name uses the pool size before the add, giving item_0, item_1 and so on.
			T t = UIBaseView.InstantiatePrefab<T> (this.itemPrefab, this.itemsRoot, "item_" + this.itemsAll.Count, 1f);
			t.OnClickCallback = new UIBaseViewListItem.OnUIBaseViewListItemClickDelegate(this.OnItemClick);
			t.selected = false;
			this.itemsAll.Add (t);
			return t;
		}

		protected void OnItemClick( UIBaseViewListItem item )
		{
			this.SetSelectedItem (item as T, true);
		}

		protected void UpdateSelectection(bool needUpdate)
		{
			this.SetSelected (this._selectedItem);

			// With needUpdate false, the flags are refreshed but OnItemSelected_Callback is not
			// called.
			if( needUpdate )
			{
				this.OnItemSelectionUpdate();
			}
		}

		protected virtual void OnItemSelectionUpdate()
		{
			if( this.OnItemSelected_Callback != null )
			{
				this.OnItemSelected_Callback( this.selectedItem );
			}
		}

		/// <summary>
		/// Only active items are touched; hidden pooled items keep their old flag.
		/// </summary>
		protected virtual void SetSelected(UIBaseViewListItem item)
		{
			foreach( T current in this.items )
			{
				current.selected = ( current == item );
			}
		}

		/// <summary>
		/// Searches the whole pool, hidden items included, and returns null when no idx matches.
		/// </summary>
		public T GetItemByIndex( int index_ )
		{
			foreach( T current in this.itemsAll )
			{
				if( current.idx == index_ )
				{
					return current;
				}
			}

			return null;
		}

		public void setRoot(Transform root)
		{
			this.itemsRoot = root;
		}

		/// <summary>
		/// Indexes active items only.
		/// </summary>
		public virtual T this[int i]
		{
			get 
			{
				return this.items[i];
			}
		}

		public int Count()
		{
			return this.items.Count;
		}
	}
}
