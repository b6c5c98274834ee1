/*
 * Bindable view of an interior shop item for a draggable cell. Init takes typed options and
 * publishes the item's view model, the new flag and the disabled material. It also starts loading
 * the icon and shows a loading placeholder until the icon arrives. Each setter raises
 * PropertyChanged only when the value really changes, and the UnityWeld bindings listen to that.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.Shared.Views.UI {

	[Binding]
	public class InteriorDraggable : TypedDraggable, INotifyPropertyChanged {
		private InteriorShopItemViewModel itemViewModel = new InteriorShopItemViewModel();
		private Sprite sprite;
		private Material material;
		private bool isNew;
		/// <summary>
		/// Holds the loader from the latest Init, so that a slower earlier load can tell it is out
		/// of date.
		/// </summary>
		private Func<Task<Sprite>> currentSpriteLoading;
		public event PropertyChangedEventHandler PropertyChanged;

		#region Bindable properties
		[Binding]
		public InteriorShopItemViewModel ItemViewModel {
			get { return itemViewModel; }
			set {
				if (Equals(itemViewModel, value))
					return;
				itemViewModel = value;
				OnPropertyChanged(nameof(ItemViewModel));
			}
		}

		[Binding]
		public Sprite Sprite {
			get { return sprite; }
			set {
				if (Equals(sprite, value))
					return;
				sprite = value;
				OnPropertyChanged(nameof(Sprite));
			}
		}

		[Binding]
		public Material Material {
			get { return material; }
			set {
				if (Equals(material, value))
					return;
				material = value;
				OnPropertyChanged(nameof(Material));
			}
		}

		[Binding]
		public bool IsNew {
			get { return isNew; }
			set {
				if (isNew == value)
					return;
				isNew = value;
				OnPropertyChanged(nameof(IsNew));
			}
		}
		#endregion

		protected void Awake() {
			Sprite = Icons.General.LoadingFloor;
		}

		public override void Init(TypedDraggableOptions options) {
			// Only options carrying an InteriorShopItem are accepted; anything else is logged and
			// the cell is left as it was.
			if (!(options is TypedDraggableOptions<MyGym.Logic.Shop.Items.InteriorShopItem> interiorOptions)) {
				Debug.LogError($"{nameof(TypedDraggableOptions)} expected, but {options.GetType()} arrived");
				return;
			}

			var item = interiorOptions.Thing;
			ItemViewModel = item.PrepareViewModel();
			
			currentSpriteLoading = options.Sprite;
			IsNew = options.IsNew;
			options.OnItemSeen?.Invoke();
			
			LoadSprite();

			// Enabled options clear the material; otherwise the DisabledMaterial assigned by the
			// wrapper is shown.
			Material = options.Enabled ? null : DisabledMaterial;
		}

		private async void LoadSprite() {
			Sprite = Icons.General.LoadingFloor;
			var spriteLoading = currentSpriteLoading;
			var sprite = await spriteLoading();
			// If the cell was rebound before the await finished, a newer loader is stored, so this
			// result is dropped instead of overwriting the newer icon.
			if (currentSpriteLoading == spriteLoading) {
				Sprite = sprite;
			}
		}

		public override void Disable(Material material) {
			Material = material;
		}

		public virtual void OnPropertyChanged(string propertyName) {
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
