/*
 * Storage zone info that ignores status icons, unlike the base. Refresh builds a StorageZone from
 * the storage's fullness, its count over capacity and whether the player can pay for the capacity
 * upgrade. A click requests the storage window.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.GlobalView;

namespace GalraLio.MyGym.View.UI.GlobalView.Zones
{
    public class StorageZoneInfoProvider : ZoneInfoProvider
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject]
        public IStorage Storage { get; set; }

        protected override string ZoneNameKey => "storageHeader";
        public override bool NeedShortSign => true;

        public override void Refresh()
        {
            var template = new StorageZone();
            template.IsUpgradeAvailable = PlayerProfile.CanSpend(Storage.CapacityUpgradeCost.ToItemPrice(), false);
            template.IsFull = Storage.IsFull;
            // Shows count over capacity; for example, 12 stored with room for 20 shows 12/20.
            template.Text = $"{Storage.CountTotal}/{Storage.Capacity}";
            CurrentTemplate = template;
        }

        public override void OnSignClicked()
        {
            var windowType = new WindowTypes.Storage();
            WindowRequestSignal.Dispatch(windowType);
        }
    }
}
