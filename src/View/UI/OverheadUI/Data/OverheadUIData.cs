using GalraLio.MyGym.View.UI.OverheadUI.Components;

namespace GalraLio.MyGym.View.UI.OverheadUI.Data
{
    /// <summary>
    /// What an action icon shows for a state: the icon prefab lists its sprites in the order of
    /// the State values (ActionIcon.iconsImages).
    /// </summary>
    public abstract class OverheadUIData<TState> where TState : System.Enum
    {
        public TState state;

        public void ApplyData(ActionIcon icon)
        {
            icon.iconSprite = icon.iconsImages.array[System.Convert.ToInt32(state)];
        }
    }

    /// <summary>Icon over a city building.</summary>
    public class OverheadUIDataBuildings : OverheadUIData<OverheadUIDataBuildings.State>
    {
        public enum State
        {
            RoomStorage,
            SportAgency
        }
    }

    /// <summary>Icon over a piece of equipment.</summary>
    public class OverheadUIDataEquipment : OverheadUIData<OverheadUIDataEquipment.State>
    {
        public enum State
        {
            VideoAd,
            Complete,
            Broken,
            HelpRequested,
            Busy
        }
    }

    /// <summary>Icon over a character.</summary>
    public class OverheadUIDataCharacter : OverheadUIData<OverheadUIDataCharacter.State>
    {
        public enum State
        {
            Bored
        }
    }

    /// <summary>
    /// Which buttons the placement icon offers: buying a previewed item or editing a placed one,
    /// with or without selling it; rotating; the move arrows.
    /// </summary>
    public class OverheadUIDataEquipmentPlacement
    {
        public enum Mode
        {
            PreviewToBuy,
            Edit,
            EditNoSellStore
        }

        private readonly Mode mode;
        private readonly bool movable;
        private readonly bool rotatable;

        public OverheadUIDataEquipmentPlacement(Mode mode, bool movable, bool rotatable)
        {
            this.mode = mode;
            this.movable = movable;
            this.rotatable = rotatable;
        }

        public void ApplyData(EquipmentPlacementIcon icon)
        {
            icon.sellVisible = mode == Mode.Edit;
            icon.rotateVisible = rotatable;
            icon.moveArrowsVisible = movable;
        }
    }
}
