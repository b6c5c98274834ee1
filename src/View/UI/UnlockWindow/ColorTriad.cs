/*
 * Holds three serialized colors: a neutral color, and colors for when an amount is enough or not
 * enough.
 */
using System;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.UnlockWindow
{
    [Serializable]
    public struct ColorTriad
    {
        [SerializeField]
        public Color NeutralColor;

        [SerializeField]
        public Color EnoughColor;
        
        [SerializeField]
        public Color NotEnoughColor;
    }
}
