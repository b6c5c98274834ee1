/*
 * Gives 1/DPI as a scale factor, using 400 when Unity reports no DPI, and counts current presses,
 * treating a fresh left click as one touch.
 */
using UnityEngine;

internal static class TouchHelper
{
      public static float GetDpiCoef()
      {
            var dpi = 400f;
            if (Screen.dpi > 0)
                  dpi = Screen.dpi;

            return 1f / dpi;
      }

      public static int GetTouchesCount()
      {
            if (Input.mousePresent && Input.GetMouseButtonDown(0))
                  return 1;

            if (Input.touchSupported)
                  return Input.touchCount;

            return 0;
      }
}
