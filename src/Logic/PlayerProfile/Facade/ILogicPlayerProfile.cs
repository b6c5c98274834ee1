using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Presentation.Facades.Interfaces.PlayerProfile;

namespace GalraLio.MyGym.Logic.PlayerProfile.Facade
{
	public delegate void PostLoadEvent();

	/// <summary>
	/// Extends the profile manager with load and update notifications and the rate-us flag.
	/// </summary>
	public interface ILogicPlayerProfile : IPlayerProfileManager, ILogic<ILogicPlayerProfile, IPresentationPlayerProfile>, System.ComponentModel.INotifyPropertyChanged
	{

		event PostLoadEvent onPostLoadEvent;
		event PlayerProfileUpdatedEvent onPlayerProfileUpdatedEvent;
		bool alreadyRateUs { get; set; }

	}
}
