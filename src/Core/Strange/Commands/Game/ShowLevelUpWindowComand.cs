/*
 * Shows the level-up window for the injected Level and fills its item slots with that level's
 * rewards and unlocks. PrepareLevelUpWindow first counts the needed slots so UpdateItemsCount can
 * size the list. Each Push method then writes into slots starting at a running offset and returns
 * how many it used. The fill order is coins, equipment, wall and floor, capacity, expand, then
 * resources. The command stays retained until the window's hide callback releases it.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Game
{
    public class ShowLevelUpWindowComand : Command
    {
        private GUIRoot gui;
        
        [Inject] public int Level { get; set; }
        [Inject] public ILogicPlayerProfile PlayerProfile { get; set; }
        [Inject] public IResourcesProvider ResourcesProvider { get; set; }
        [Inject] public ShoppingProvider Shop { get; set; }

        public override void Execute()
        {
            // Keeps the command alive after Execute returns, until OnLevelUpClosed releases it.
            Retain();

            gui = Object.FindObjectOfType<GUIRoot>();
            gui.levelUp.level = Level;
            gui.levelUp.Show();

            PrepareLevelUpWindow();

            // The callback is set after showing and filling. OnLevelUpClosed clears it so a later
            // hide does not reach this command again.
            gui.levelUp.OnHide_Callback = OnLevelUpClosed;
        }
        
        private void OnLevelUpClosed()
        {
            gui.levelUp.OnHide_Callback = null;
            Release();
        }

        private void PrepareLevelUpWindow()
        {
            var equips = GetUnlockedEquipment();
            var wallFloor = GetUnlockedWallFloor();
            // The trailing 1 is the coin slot. Example: 2 equipment, 1 paint, level 3 (capacity
            // note), no expand and 1 resource give 2+1+1+0+1+1 = 6 slots.
            var count = equips.Count + wallFloor.Count + NotifyAboutCapacity() + NotificationAboutExpand() + PlayerProfile.levelUpReward.resources.Count + 1;
            gui.levelUp.UpdateItemsCount(count);


            // With the example counts, coins take slot 0, equipment slots 1–2, paint slot 3,
            // capacity slot 4 and the resource slot 5.
            int offsetIdx = 0;
            offsetIdx += PushCoins(offsetIdx, PlayerProfile.levelUpReward.value);
            offsetIdx += PushEquipsToUnlocksView(offsetIdx, equips);
            offsetIdx += PushWallFloorToUnlocksView(wallFloor, offsetIdx);

            offsetIdx += PushCapacityUnlock(offsetIdx);
            
            offsetIdx += PushExpandUnlock(offsetIdx);

            offsetIdx += PushResources(offsetIdx);
        }

        /// <summary>
        /// Keeps estate types whose levelRequirement equals Level exactly and that some shop sells
        /// as an EstateShopItem with the same id. Types found in no shop are left out.
        /// </summary>
        private List<EstateType> GetUnlockedEquipment()
        {
            var equips = DataTables.instance.estateTypes;
            var equipsList = new List<EstateType>();

            var estateItems = Shop.AllShops
                .SelectMany(shop => shop.GetItems<EstateShopItem>())
                .ToList();

            foreach (var equip in equips)
            {
                if (equip.Value.levelRequirement == Level && estateItems.Any(item => item.Id == equip.Value.id))
                {
                    equipsList.Add(equip.Value);
                }
            }
            return equipsList;
        }

        /// <summary>
        /// Collects interior items from all shops whose price level equals Level exactly.
        /// </summary>
        private List<InteriorShopItem> GetUnlockedWallFloor()
        {
            return Shop.AllShops
                .SelectMany(shop => shop.GetItems<InteriorShopItem>())
                .Where(paint => paint.Price.Level == Level)
                .ToList();
        }

        /// <summary>
        /// Any level of 3 or less yields one capacity slot; higher levels yield none.
        /// </summary>
        private int NotifyAboutCapacity()
        {
            return Level <= 3 ? 1 : 0;
        }

        /// <summary>
        /// Counts one slot when any expand entry for the room named Club unlocks at exactly this
        /// level, however many entries match.
        /// </summary>
        private int NotificationAboutExpand()
        {
            return DataTables.instance.expand.Any(x => x.Key.roomName == "Club" && x.Value.unlockLevel == Level) ? 1 : 0;
        }

        /// <summary>
        /// Writes the coin amount into the slot only when it is positive, and reports one slot used
        /// in that case.
        /// </summary>
        private int PushCoins(int offsetIdx, int count)
        {
            if (count > 0)
            {
                var item = gui.levelUp.items[offsetIdx];
                item.coins = count;
            }
            
            return count > 0 ? 1 : 0;
        }

        /// <summary>
        /// Every equipment entry takes a slot. Only Special types get an icon from the resources
        /// provider, and only Decor types get a mesh prefab name from their shop item. Other
        /// subtypes keep the slot's defaults.
        /// </summary>
        private int PushEquipsToUnlocksView(int offsetIdx, List<EstateType> list)
        {
            var shops = Shop.AllShops;
            for (int i = 0; i < list.Count; i++)
            {
                var equip = list[i];
                var item = gui.levelUp.items[i + offsetIdx];
                if (equip.itemType == EstateType.Subtype.Special)
                {
                    item.icon = ResourcesProvider.GetEquipmentIcon(equip.locNameId);
                }

                if (equip.itemType == EstateType.Subtype.Decor)
                {
                    var shopItem = shops.SelectMany(shop => shop.GetItems<EstateShopItem>())
                        .FirstOrDefault(estateItem => estateItem.Id == equip.id);

                    // A Decor type with no matching shop item, or with a null prefab, leaves
                    // prefabName unchanged.
                    var prefabName = shopItem?.MeshPrefab;

                    if (prefabName != null)
                        item.prefabName = prefabName;
                }
            }
            
            return list.Count;
        }

        private int PushWallFloorToUnlocksView(List<InteriorShopItem> list, int offsetIdx)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var shopItem = list[i];
                var item = gui.levelUp.items[i + offsetIdx];
                item.EnableAsInteriorItem(shopItem);
            }
            
            return list.Count;
        }

        /// <summary>
        /// Repeats the same Level check used in the count, so the slot used here matches the slot
        /// reserved there.
        /// </summary>
        private int PushCapacityUnlock(int offsetIdx)
        {
            if (NotifyAboutCapacity() > 0)
            {
                var item = gui.levelUp.items[offsetIdx];
                item.capacityOn = true;
            }
            return NotifyAboutCapacity();
        }
        
        private int PushExpandUnlock(int offsetIdx)
        {
            if (NotificationAboutExpand() > 0)
            {
                var item = gui.levelUp.items[offsetIdx];
                item.expandOn = true;
                return 1;
            }
            return NotificationAboutExpand();
        }

        /// <summary>
        /// Each resource key gets its own consecutive slot with its Storable icon and a displayed
        /// amount of 1, whatever the reward value is.
        /// </summary>
        private int PushResources(int offsetIdx)
        {
            var resources = PlayerProfile.levelUpReward.resources;
            if (resources.Count > 0)
            {
                var i = 0;
                foreach (var resource in resources)
                {
                    var item = gui.levelUp.items[offsetIdx + i];
                    item.SetResource(Storable.GetIcon(resource.Key), 1);
                    i++;
                }
            }
            return PlayerProfile.levelUpReward.resources.Count;
        }
    }
}
