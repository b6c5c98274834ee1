/*
 * Holds level, experience text, progress ratio and time since last save for the cloud and device
 * saves being compared.
 */
using System;

namespace GalraLio.MyGym.Core.Network
{
    public class ConflictViewData
    {
        public int CloudLevel;
        public string CloudExp;
        public float CloudExpRatio;
        public TimeSpan CloudDateAgo;

        public int DeviceLevel;
        public string DeviceExp;
        public float DeviceExpRatio;
        public TimeSpan DeviceDateAgo;
    }
}
