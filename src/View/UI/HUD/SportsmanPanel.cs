using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD
{
    /// <summary>
    /// The HUD's place for the selected sportsman's panel ("SportsmenPanel"); HUD keeps it, nothing
    /// fills it from code.
    /// </summary>
    public class SportsmanPanel : MonoBehaviour
    {
    }
}
