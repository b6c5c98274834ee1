/*
 * Empty Unity property attribute that carries no data and adds no behaviour.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.UI {
    public class EnumFlagsAttribute : PropertyAttribute {

    }
}
