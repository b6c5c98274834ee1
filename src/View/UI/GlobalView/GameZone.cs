/*
 * Lists the game zones with fixed numbers, and pairs each zone with its icon sprite in a
 * serializable struct.
 */
using System;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.GlobalView
{
    public enum GameZone
    {
        Gym = 0,

        JuiceBar = 1,

        ProSportClub = 2,

        Hq = 3,

        Storage = 4,

        SportAgency = 5
    }

    [Serializable]
    public struct ZoneIcon
    {
        public GameZone Zone;
        public Sprite Icon;
    }
}
