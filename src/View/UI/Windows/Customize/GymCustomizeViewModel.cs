/*
 * Backs the gym customize window through UnityWeld bindings. Setting CurrentTab swaps the active
 * mode: the old mode is cleaned up, and a new one is created for the type, injected and started.
 * Screen taps go to the current mode, and purchases refresh the visible item entries. The item
 * list is a clone of a hidden preset, rebuilt whenever a mode supplies new options.
 */
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using JetBrains.Annotations;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.Inputs;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Shared.Views.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Customize
{
    [Binding]
    public class GymCustomizeViewModel : WindowViewModel
    {
        [EditorAssigned]
        [SerializeField]
        private PooledScrollRect poolPreset;

        private PooledScrollRect pool;
        /// <summary>
        /// Starts as NullMode, so bindings and tap forwarding have a mode before any tab is chosen.
        /// </summary>
        private GymCustomizationMode currentMode = new NullMode();
        private bool showShop = true;
        private bool showBrush;
        private Vector3 hintPosition;
        private Sprite activeSprite;
        private bool isHelpVisible;

        [Inject]
        public IInjectionBinder Binder { get; set; }

        [Inject]
        public UserTappedOnScreen UserTappedScreen { get; set; }

        [Inject]
        public ItemBought ItemBought { get; set; }
        
        
        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }

        
        [Inject]
        public IPersonManager PersonManager { get; set; }

        [Binding]
        private GymCustomizationMode CurrentMode
        {
            get { return currentMode; }
            // Tab, wall and floor flags all derive from the mode, so each is announced whenever
            // the mode changes.
            set
            {
                if (Equals(currentMode, value))
                {
                    return;
                }
                currentMode = value;
                OnPropertyChanged(nameof(CurrentTab));
                OnPropertyChanged(nameof(IsCustomizingWalls));
                OnPropertyChanged(nameof(IsCustomizingFloors));
                OnPropertyChanged(nameof(CurrentMode));
            }
        }

        [Binding]
        public int CurrentTab
        {
            // Reads the current mode's type as an int. An unmapped value produces a NullMode,
            // which reads back as the Error type.
            get { return (int) CurrentMode.Type; }
            set
            {
                // Setting the current tab again does nothing, so the running mode is not
                // restarted.
                if (CurrentTab == value)
                {
                    return;
                }
                // Order matters here. The old mode cleans up before the new one exists, and
                // injection must come before Start because Start uses the injected providers.
                CurrentMode?.CleanUp();
                CurrentMode = CreateModeByType((GymCustomizationType) value);
                Binder.injector.Inject(CurrentMode);
                CurrentMode.Start();
                OnPropertyChanged(nameof(CurrentTab));
            }
        }

        [Binding]
        public bool ShowShop
        {
            get { return showShop; }
            private set
            {
                if (showShop == value)
                {
                    return;
                }
                showShop = value;
                OnPropertyChanged(nameof(ShowShop));
            }
        }

        [Binding]
        public bool ShowBrush
        {
            get { return showBrush; }
            private set
            {
                if (showBrush == value)
                {
                    return;
                }
                showBrush = value;
                OnPropertyChanged(nameof(ShowBrush));
            }
        }

        [Binding]
        public Vector3 HintPosition
        {
            get { return hintPosition; }
            set
            {
                if (Equals(hintPosition, value))
                {
                    return;
                }
                hintPosition = value;
                OnPropertyChanged(nameof(HintPosition));
            }
        }

        [Binding]
        public Sprite ActiveSprite
        {
            get { return activeSprite; }
            set
            {
                if (Equals(activeSprite, value))
                {
                    return;
                }
                activeSprite = value;
                OnPropertyChanged(nameof(ActiveSprite));
            }
        }

        [Binding]
        public bool IsCustomizingWalls => CurrentMode.IsCustomizingWalls;

        [Binding]
        public bool IsCustomizingFloors => CurrentMode.IsCustomizingFloors;

        [Binding]
        public bool IsHelpVisible
        {
            get { return isHelpVisible; }
            private set
            {
                if (isHelpVisible == value)
                {
                    return;
                }
                isHelpVisible = value;
                OnPropertyChanged(nameof(IsHelpVisible));
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Placeholder sprite until another one is set.
            ActiveSprite = Icons.General.NullSprite;
            // The preset is only a template for UpdatePool's clones, so it stays hidden.
            poolPreset.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            UserTappedScreen.AddListener(OnTap);
            ItemBought.AddListener(OnItemBought);
        }

        /// <summary>
        /// Redraws the visible entries so a purchase shows in the list.
        /// </summary>
        private void OnItemBought(ShopItem shopItem)
        {
            pool.RefreshVisible();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Tears down the mode and unsubscribes, skipping any listener that is null.
            CurrentMode?.CleanUp();
            UserTappedScreen?.RemoveListener(OnTap);
            ItemBought?.RemoveListener(OnItemBought);
        }

        private void OnTap(Gesture gesture)
        {
            CurrentMode.OnScreenTap(gesture);
        }

        [Binding]
        public void SwitchHelp()
        {
            IsHelpVisible = !IsHelpVisible;
        }

        private GymCustomizationMode CreateModeByType(GymCustomizationType type)
        {
            switch (type)
            {
                case GymCustomizationType.FloorPainting:
                    return new FloorPaintingMode(this);
                case GymCustomizationType.WallPainting:
                    return new WallPaintingMode(this);
                default:
                    return new NullMode();
            }
        }

        /// <summary>
        /// Destroys the previous list and clones a fresh one from the preset under the same parent.
        /// Unity's bool test on pool is false when no list exists yet or the old one was destroyed.
        /// </summary>
        public void UpdatePool(List<TypedDraggableOptions> options)
        {
            if (pool)
            {
                Destroy(pool.gameObject);
            }
            pool = Instantiate(poolPreset,  poolPreset.transform.parent);
            pool.gameObject.SetActive(true);
            pool.SetOptions(options);
        }

        public void EnablePool()
        {
            pool.gameObject.SetActive(true);
        }

        /// <summary>
        /// Turns equipment editing, equipment selection and character selection on or off together.
        /// The window turns them off while it is open.
        /// </summary>
        public void SetSelectionsAllowedTo(bool value)
        {
            EquipmentManager.canEditEquip = value;
            EquipmentManager.SetEquipmentSelectionMode(value);
            PersonManager.SetCharactersSelectionMode(value);
        }

        /// <summary>
        /// ShowShop and ShowBrush are only changed together, through these three methods.
        /// </summary>
        public void SwitchToPaintMode()
        {
            ShowShop = false;
            ShowBrush = true;
        }

        public void HideAll()
        {
            ShowShop = false;
            ShowBrush = false;
        }

        public void SwitchToShopMode()
        {
            ShowShop = true;
            ShowBrush = false;
        }
    }
}
