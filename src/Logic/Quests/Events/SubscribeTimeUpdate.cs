using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Quests.Events
{
    /// <summary>
    /// Asks for a quest's timer to be checked on every time update, until UnSubscribeTimeUpdate.
    /// </summary>
    public class SubscribeTimeUpdate : StaticEvent<SubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>
    {
        public delegate void Delegate(IBaseQuestLogicTime quest);
    }

    /// <summary>
    /// Ends the time updates of a quest asked for by SubscribeTimeUpdate.
    /// </summary>
    public class UnSubscribeTimeUpdate : StaticEvent<UnSubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>
    {
        public delegate void Delegate(IBaseQuestLogicTime quest);
    }
}
