using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.Actors.Events
{
    /// <summary>
    /// Messages the equipment presenter sends to an equipment's object (ExecuteEvents) when its
    /// assembly finishes and when the player collects it.
    /// </summary>
    public interface IEquipmentActorEvents : IEventSystemHandler
    {
        void OnAssemblyComplete();

        void OnAssemblyCompleteConfirmed();
    }
}
