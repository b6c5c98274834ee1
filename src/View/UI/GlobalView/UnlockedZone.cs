/*
 * Template for an unlocked zone, exposing a bindable list of status icons.
 */
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.GlobalView
{
    [Binding]
    public class UnlockedZone : ZoneSignTemplate
    {
        [Binding]
        public UnityWeld.Binding.ObservableList<ZoneInfoStatusIcon> InfoIcons { get; } = new UnityWeld.Binding.ObservableList<ZoneInfoStatusIcon>();
    }
}
