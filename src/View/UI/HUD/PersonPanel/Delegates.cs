/*
 * Declares parameterless callbacks for claim and kick requests from the person panel.
 */
namespace GalraLio.MyGym.View.UI.HUD.PersonPanel
{
    public delegate void OnClaimRequest();
    public delegate void OnKickRequest();
}
