namespace GalraLio.Shared.Views.UI
{
    /// <summary>
    /// Marks a UI element that a dragged element can be dropped on; the drag mode finds it under
    /// the pointer and hands it to the draggable.
    /// </summary>
    public interface IUiDragGoal
    {
    }
}
