/*
 * Pairs a generic network status with its icon sprite, and is serializable so Unity can store it.
 */
using System;
using GalraLio.MyGym.Core.Network;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
    [Serializable]
    public struct GenericNetworkStatusIcon
    {
        public GenericNetworkStatus status;
        public Sprite icon;
    }
}
