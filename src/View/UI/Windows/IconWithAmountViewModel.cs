/*
 * Abstract pair of read-only values: an icon sprite and its amount text.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows
{
    public abstract class IconWithAmountViewModel
    {
        public abstract Sprite Icon { get; }
        public abstract string Amount { get; }
    }
}
