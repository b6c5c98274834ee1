using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Presentation.Facades.Interfaces.PlayerProfile;

namespace GalraLio.MyGym.Logic.PlayerProfile.Facade
{
	public delegate void PostLoadEvent();

	/// <summary>
	/// Extends the profile manager with load and update notifications, advertising data and the
	/// not-enough-money report.
	/// </summary>
	public interface ILogicPlayerProfile : IPlayerProfileManager, ILogic<ILogicPlayerProfile, IPresentationPlayerProfile>, System.ComponentModel.INotifyPropertyChanged
	{

		event PostLoadEvent onPostLoadEvent;
		MyGym.Core.Advertisements.AdvertisementsData adverticementsData { get;  }
		void SendNotEnoughMoneyEvent(Logic.Shop.Items.ItemPrice price, bool useFitbucks);
		event PlayerProfileUpdatedEvent onPlayerProfileUpdatedEvent;
		bool alreadyRateUs { get; set; }

	}
}
