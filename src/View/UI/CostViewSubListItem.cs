/*
 * Item type for cost lists, with no members beyond its base class.
 */
using GalraLio.MyGym.View.UI.Base;

namespace GalraLio.MyGym.View.UI
{
    public class CostViewSubListItem : UIBaseHintableListItem
    {
    }
}
