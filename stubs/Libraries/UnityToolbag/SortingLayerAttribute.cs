// Stands in for UnityToolbag's SortingLayerAttribute: an editor drawer marker on an int field that
// holds a sorting layer id. Nothing draws inspectors here, so it only marks the field.
using UnityEngine;

namespace UnityToolbag
{
    public class SortingLayerAttribute : PropertyAttribute
    {
    }
}
