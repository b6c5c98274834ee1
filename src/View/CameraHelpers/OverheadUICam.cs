/*
 * Publishes this object's Camera through a static field on Awake; the last one awoken wins.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.CameraHelpers
{
    public class OverheadUICam : MonoBehaviour
    {
        public static Camera cam;
        private void Awake()
        {
            cam = GetComponent<Camera>();
        }
    }
}
