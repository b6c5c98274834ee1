/*
 * Concrete shop tabs for equipment, decor, sport equipment and sport resources. Each one pairs a
 * ShopItemType and a localized title with a CreateViewModel that copies a shop item's fields into
 * its own view model type. An item is marked new when ShoppingProvider.GetNew lists an entry with
 * the same category and id. Equipment adds stock counts from the equipment manager and stats from
 * the data tables; the other tabs add storage count, placement, style or icon data.
 */
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows
{
	public class EquipmentCategory : ShopCategoryViewModel<EquipShopItem>
	{
		public override ShopItemType Type
		{
		    get { return ShopItemType.Equipment; }
		}

	    public override string WindowTitle
	    {
		    get { return Loc.Get("shopTabEquipment"); }
	    }

	    [NotNull]
		protected override ShopItemViewModel CreateViewModel(ShoppingProvider shop, [NotNull] EquipShopItem data)
		{
			// Stats are looked up in DataTables.instance.estateTypes by the item's Id, so each
			// equipment item needs an entry there. InStock is the current count of that equipment,
			// against the manager's shared cap. The new check uses the literal Equipment category,
			// which equals Type here. GetNew is queried once per item.
			var item = new EquipmentShopItemViewModel
			{
				Data = data,
				Title = data.Name,
				Price = data.Price,
				Stats = DataTables.instance.estateTypes[data.Id].stats,
				Mesh = data.MeshPrefab,
				InStock = shop.EquipmentManager.GetEquipmentsCount(data.Id),
				MaxInStock = shop.EquipmentManager.maxSameEquipmentCount,
				Lock = data.GetLock(),
				IsNew = shop.GetNew().Any(info => info.category == ShopItemType.Equipment && info.id == data.Id),
			};

			return item;
	    }
    }

	public class DecorCategory : ShopCategoryViewModel<DecorShopItem>
	{
		public override ShopItemType Type
		{
		    get { return ShopItemType.Decor; }
		}

	    public override string WindowTitle
	    {
		    get { return Loc.Get("shopTabDecor"); }
	    }

	    [NotNull]
		protected override ShopItemViewModel CreateViewModel(ShoppingProvider shop, [NotNull] DecorShopItem data)
		{
			// Likes carries the item's Style.
			var item = new DecorShopItemViewModel
			{
				Data = data,
				Title = data.Name,
				Price = data.Price,
				Lock = data.GetLock(),
				Mesh = data.MeshPrefab,
				IsNew = shop.GetNew().Any(info => info.category == Type && info.id == data.Id),
                Likes = data.Style
			};
		    return item;
	    }
    }

	public class SportEquipmentCategory : ShopCategoryViewModel<SportEquipShopItem>
	{
		public override ShopItemType Type
		{
		    get { return ShopItemType.SportEquipment; }
		}

	    public override string WindowTitle
	    {
		    get { return Loc.Get("shopTabProEquip"); }
	    }

	    [NotNull]
		protected override ShopItemViewModel CreateViewModel(ShoppingProvider shop, [NotNull] SportEquipShopItem data)
		{
			// InStorage is the item's Count, and CantPlaceMore inverts CanPlaceMore so the view
			// binds directly to the blocked state.
			var item = new SportEquipmentShopItemViewModel
			{
				Data = data,
				Title = data.Name,
				Price = data.Price,
				Lock = data.GetLock(),
				Mesh = data.MeshPrefab,
				IsNew = shop.GetNew().Any(info => info.category == Type && info.id == data.Id),
				InStorage = data.Count,
                CantPlaceMore = !data.CanPlaceMore()
			};
		    return item;
	    }
    }

	public class SportResourcesCategory : ShopCategoryViewModel<SportResourceShopItem>
	{
		public override ShopItemType Type
		{
		    get { return ShopItemType.SportResources; }
		}

	    public override string WindowTitle
	    {
		    get { return Loc.Get("shopTabSportResources"); }
	    }

	    [NotNull]
		protected override ShopItemViewModel CreateViewModel(ShoppingProvider shop, [NotNull] SportResourceShopItem data)
		{
			// Resources show an Icon instead of a mesh, and ForceShowSkip is set for every
			// resource item.
			var item = new SportResourcesShopItemViewModel
			{
				Data = data,
				Title = data.Name,
				Price = data.Price,
				Lock = data.GetLock(),
				IsNew = shop.GetNew().Any(info => info.category == Type && info.id == data.Id),
				InStorage = data.Count,
				Icon = data.Icon,
                ForceShowSkip = true
			};
		    return item;
	    }
    }
}
