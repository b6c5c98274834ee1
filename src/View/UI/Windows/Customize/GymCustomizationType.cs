/*
 * Lists the kinds of gym customization, floor painting, wall painting and wall building, plus
 * Error.
 */
namespace GalraLio.MyGym.View.UI.Windows.Customize
{
    public enum GymCustomizationType
    {
        FloorPainting,
        WallPainting,
        WallBuilding,
        Error
    }
}
