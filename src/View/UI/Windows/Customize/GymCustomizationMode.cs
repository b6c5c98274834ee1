/*
 * Abstract base for the customize window's modes. The view model constructs a mode, injects the
 * three providers as properties, and only then calls Start, so those providers are still null
 * inside constructors. Room and RoomView are left for subclasses to assign. The wall and floor
 * flags tell the view model which kind of customization the mode handles.
 */
using HedgehogTeam.EasyTouch;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Rooms;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows.Customize
{
    public abstract class GymCustomizationMode
    {
        protected GymCustomizeViewModel ViewModel;
        protected Room Room;
        protected IRoomView RoomView;

        [Inject]
        public ShoppingProvider ShoppingProvider { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }
        [Inject]
        public IResourcesProvider ResourcesProvider { get; set; }

        protected GymCustomizationMode(GymCustomizeViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public abstract GymCustomizationType Type { get; }

        public virtual bool IsCustomizingWalls => false;

        public virtual bool IsCustomizingFloors => false;

        public virtual void Start()
        {
            Debug.Log($"Starting {Type}");
        }

        public virtual void OnScreenTap(Gesture gesture)
        { }

        public virtual void CleanUp()
        { }
        
    }
}
