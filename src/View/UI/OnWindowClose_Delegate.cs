/*
 * Declares callbacks for a window closing and for a window opening, one opening form with modal
 * flags and the other with the type and view.
 */
namespace GalraLio.MyGym.View.UI
{
  public delegate void OnWindowClose_Delegate(WindowType type);
  
  public delegate void OnWindowOpened_Delegate(bool isModal, bool hideOverheadUI);
  
  public delegate void OnWindowOpened_Delegate2(WindowType type,  Base.UIBaseView wnd);
}
