/*
 * Do-nothing mode reporting the Error type, used before a tab is chosen and for unmapped types.
 */
namespace GalraLio.MyGym.View.UI.Windows.Customize
{
    public class NullMode : GymCustomizationMode
    {
        public NullMode() : base(null)
        {
        }

        public override GymCustomizationType Type => GymCustomizationType.Error;
    }
}
