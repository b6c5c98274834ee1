using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Persons.Facade;

namespace GalraLio.MyGym.Presentation.Facades.Interfaces
{
	public delegate void CharacterPositionUpdatedEvent(int id, RoomCoordinates position, float heading);

	/// <summary>
	/// The presenter of the characters: it shows them and tells the logic where they walked to.
	/// </summary>
	public interface IPresentationPersonManager : IPresenter<ILogicPersonManager, IPresentationPersonManager>
	{
		event CharacterPositionUpdatedEvent onCharacterPositionUpdated;
	}
}
