using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;

namespace GalraLio.MyGym.Presentation.Facades.Interfaces.PlayerProfile
{
    /// <summary>
    /// The presenter side of the player profile; it hears the profile's events through its bridge
    /// methods.
    /// </summary>
    public interface IPresentationPlayerProfile : IPresenter<ILogicPlayerProfile, IPresentationPlayerProfile>
    {
    }
}
