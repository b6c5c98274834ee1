/*
 * Exposes the club room's style statistics to the style window. Refresh reads the club's
 * room-capacity data to set these values: the style level, the slider fraction, the "current/max"
 * text or "MAX", the localized gym size, the expand style points, and the count and summed style
 * of idle decor equipment. Start runs Refresh and also decides whether decor is available at the
 * player's level. ShowDecor opens the shop on its decor category. ShowExpand hides the window and
 * starts the club room's expansion through the interaction provider found on the scene's
 * BasePresenter. Each bound setter raises a change notification only when the value actually
 * differs.
 */
using System.Diagnostics;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using UnityWeld.Binding;
using Loc = GalraLio.MyGym.Data.Loc;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    public class StyleWindowViewModel : WindowViewModel
    {
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        private IPlayerProfileManager _playerProfile;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isDecorAvailable;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _styleLevel;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float _styleSlider;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _styleValue;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _gymSizeText;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _gymSizeStylePoints;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _decorsCountText;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _decorPoints;
        
        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }
        
        [Inject]
        public WindowHideRequest WindowHideRequest { get; set; }
        
        [Inject]
        public IPlayerProfileManager PlayerProfile
        {
            get => _playerProfile;
            set
            {
                // The injected profile is stored through a notifying setter, so bindings see the
                // change if it is reassigned.
                if (Equals(_playerProfile, value))
                    return;
                _playerProfile = value;
                OnPropertyChanged();
            }
        }
        
        [Inject]
        public IRoomManager RoomManager { get; set; }
        
        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }
        
        [Inject]
        public ShoppingProvider Shop { get; set; }

        [Binding]
        public bool IsDecorAvailable
        {
            get => _isDecorAvailable;
            private set
            {
                if (_isDecorAvailable == value)
                    return;
                _isDecorAvailable = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int StyleLevel
        {
            get => _styleLevel;
            set
            {
                if (_styleLevel == value)
                    return;
                _styleLevel = value;
                OnPropertyChanged(nameof(StyleLevel));
            }
        }

        [Binding]
        public float StyleSlider
        {
            get => _styleSlider;
            set
            {
                if (_styleSlider == value)
                    return;
                _styleSlider = value;
                OnPropertyChanged(nameof(StyleSlider));
            }
        }
        
        [Binding]
        public string StyleValue
        {
            get => _styleValue;
            set
            {
                if (_styleValue == value)
                    return;
                _styleValue = value;
                OnPropertyChanged(nameof(StyleValue));
            }
        }
        
        [Binding]
        public string GymSizeText
        {
            get => _gymSizeText;
            set
            {
                if (_gymSizeText == value) 
                    return;
                _gymSizeText = value;
                OnPropertyChanged(nameof(GymSizeText));
            }
        }
        
        [Binding]
        public int GymSizeStylePoints
        {
            get => _gymSizeStylePoints;
            set
            {
                if (_gymSizeStylePoints == value) 
                    return;
                _gymSizeStylePoints = value;
                OnPropertyChanged(nameof(GymSizeStylePoints));
            }
        }
        
        [Binding]
        public string DecorsCountText
        {
            get => _decorsCountText;
            set
            {
                if (_decorsCountText == value) 
                    return;
                _decorsCountText = value;
                OnPropertyChanged(nameof(DecorsCountText));
            }
        }
        
        [Binding]
        public int DecorPoints
        {
            get => _decorPoints;
            set
            {
                if (_decorPoints == value) 
                    return;
                _decorPoints = value;
                OnPropertyChanged(nameof(DecorPoints));
            }
        }
        
        [Binding]
        public void ShowDecor()
        {
            // Requests the shop window type together with options that preselect the Decor
            // category.
            WindowWithOptionsRequest.Dispatch(new XShop(), new ShopWindowOptions
            {
                Category = ShopItemType.Decor
            });
        }
        
        [Binding]
        public void ShowExpand()
        {
            // The window is hidden before the expansion starts. FindObjectOfType needs an active
            // BasePresenter in the scene that carries an IClubInteractionProvider component.
            WindowHideRequest.Dispatch();
            var clubInteraction = FindObjectOfType<BasePresenter>().GetComponent<IClubInteractionProvider>();
            clubInteraction.GetRoomOfType(RoomType.Club).StartExpand();
        }
        
        protected override void Start()
        {
            base.Start();
            
            Refresh();
            
            // Decor is available when the lowest level requirement among the default shop's decor
            // items is at or below the player's level. For example, requirements of 3, 5 and 8 at
            // level 4 give a minimum of 3, so the result is true. Min throws
            // InvalidOperationException if the shop has no decor items.
            IsDecorAvailable = Shop.DefaultShop.GetItems<DecorShopItem>().Min(item => item.Estate.levelRequirement) <= PlayerProfile.level;
        }
        
        /// <summary>
        /// Public so callers can recompute every displayed value after the club or its equipment
        /// changes.
        /// </summary>
        public void Refresh()
        {
            var roomCapacity = RoomManager.RoomCapacity;
            var clubProgress = roomCapacity.GetNormalStylePoints(RoomType.Club);
            var maxClubStyle = roomCapacity.GetNormalStylePointsMax(RoomType.Club);

            var isStyleLevelMax = roomCapacity.IsMaxStyleLevel(RoomType.Club);
            
            // The level comes from the total style points, while the slider and the text below use
            // only the normal points.
            StyleLevel = roomCapacity.GetStyleLevel(roomCapacity.GetTotalStylePoints(RoomType.Club));
            // The cast to float keeps the fraction; 30 of 120 gives 0.25 instead of the 0 that
            // integer division would give.
            StyleSlider = (float) clubProgress / maxClubStyle;
            // At the maximum style level the text reads "MAX", but the slider still shows the
            // fraction computed above.
            StyleValue = isStyleLevelMax ? "MAX" : $"{clubProgress}/{maxClubStyle}";
            GymSizeText = Loc.Get("styleWindowCurrentGymSize", RoomManager.Get<Logic.Rooms.Types.ClubRoom>().SizeInCells);
            GymSizeStylePoints = roomCapacity.GetTotalExpandStylePoints(RoomType.Club);
            // Only equipment that is of the Decor subtype and in the Idle state is counted.
            DecorsCountText = Loc.Get("styleWindowCurrentDecors", EquipmentManager.equipment.Count(i =>
                i.Value.estateType.itemType == MyGym.Data.Estate.EstateType.Subtype.Decor &&
                i.Value.state == MyGym.Data.Estate.EquipmentState.Idle));
            // This uses the same filter as the count but sums each item's style. For example, two
            // idle decors with style 5 and 10, plus one decor in another state, give a count of 2
            // and 15 points.
            DecorPoints = EquipmentManager.equipment.Where(i =>
                i.Value.estateType.itemType == MyGym.Data.Estate.EstateType.Subtype.Decor &&
                i.Value.state == MyGym.Data.Estate.EquipmentState.Idle).Sum(i => i.Value.estateType.style);
        }
    }
}
