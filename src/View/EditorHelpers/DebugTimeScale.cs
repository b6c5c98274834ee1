/*
 * Inspector settings that pair a key with a time-scale factor, defaulting to LeftShift and 5 for
 * speed-up and LeftAlt and 0.2 for slow-down.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.EditorHelpers
{
    public class DebugTimeScale : MonoBehaviour
    {
        private enum Mode
        {
            Normal,
            SpeedUp,
            Slowdown
        }

        public KeyCode keySpeedUp = KeyCode.LeftShift;
        public float timeSpeedUp = 5f;

        public KeyCode keySlowDown = KeyCode.LeftAlt;
        public float timeSlowDown = 0.2f;
    }
}
