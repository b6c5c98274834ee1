/*
 * Declares a parameterless callback for live updates in quest views.
 */
namespace GalraLio.MyGym.View.UI.Quests
{
  public delegate void OnLiveUpdate_Delegate();
}
