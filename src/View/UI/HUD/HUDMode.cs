/*
 * Gives each HUD mode its own bit, so modes can be combined with bitwise OR.
 */
using System;

namespace GalraLio.MyGym.View.UI.HUD
{
  [Flags]
  public enum HUDMode
  {
    None       = 1,
    Club       = 2,
    SportClub  = 4,
    JuiceBar   = 8,
    Editing    = 16,
    Customize  = 32
  }
}
