/*
 * Base for shop tabs. Each category exposes its item type, a title, and bindable HasUpdates and
 * IsLocked flags with change notification, and it builds item view models from a shop. The generic
 * subclass fixes the item class T, pulls all items of that class from the given Shop and turns
 * each one into a view model through CreateViewModel, passing the ShoppingProvider along for extra
 * lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
	[Binding]
	public abstract class ShopCategoryViewModel : INotifyPropertyChanged
	{
		public abstract ShopItemType Type { get; }

		public abstract string WindowTitle { get; }

		[Binding]
		public bool HasUpdates
		{
			get { return hasUpdates; }
			set
			{
				// Assigning an unchanged value raises no PropertyChanged.
				if (hasUpdates == value)
				{
					return;
				}

				hasUpdates = value;
				OnPropertyChanged("HasUpdates");
			}
		}

		[Binding]
		public bool IsLocked
		{
			get { return isLocked; }
			set
			{
				if (isLocked == value)
				{
					return;
				}

				isLocked = value;
				OnPropertyChanged("IsLocked");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public abstract List<ShopItemViewModel> GetItems([NotNull] Logic.Shop.Facade.Shop shop, [NotNull] ShoppingProvider shoppingProvider);

		public virtual void OnPropertyChanged(string propertyName)
		{
		    // The handler is copied to a local first, so a subscriber removed between the null
		    // check and the call cannot leave a null delegate to invoke.
		    var handler = PropertyChanged;
		    if (handler != null)
		    {
		        handler(this, (new PropertyChangedEventArgs(propertyName)));
		    }
		}

		#region Fields

		private bool hasUpdates;

		private bool isLocked;

		#endregion
	}

	public abstract class ShopCategoryViewModel<T> : ShopCategoryViewModel where T : ShopItem
	{
		public override List<ShopItemViewModel> GetItems(Logic.Shop.Facade.Shop shop, ShoppingProvider shoppingProvider)
		{
			// ToList runs CreateViewModel once per item at call time and returns a new list on
			// every call.
			return shop.GetItems<T>()
				.Select(item => CreateViewModel(shoppingProvider, item))
				.ToList();
		}

		protected abstract ShopItemViewModel CreateViewModel(ShoppingProvider shop, T data);
	}
}
