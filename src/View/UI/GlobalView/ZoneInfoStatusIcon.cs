/*
 * Bindable wrapper around one sprite, used as an item in UnlockedZone.InfoIcons.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.GlobalView
{
    [Binding]
    public class ZoneInfoStatusIcon
    {
        public ZoneInfoStatusIcon(Sprite sprite)
        {
            Sprite = sprite;
        }

        [Binding]
        public Sprite Sprite { get; set; }
    }
}
