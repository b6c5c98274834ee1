/*
 * Declares an offer identified by the id of its view.
 */
namespace GalraLio.MyGym.View.UI.Windows.Offers
{
    public interface IOffer
    {
        string ViewId { get; }
    }
}
