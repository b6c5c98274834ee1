using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.Persons;

namespace GalraLio.MyGym.Logic.Quests.Visitor
{
    /// <summary>
    /// Raised when a visitor's quest is claimed, while the visitor is still in the gym (before it
    /// quits); carries the visitor.
    /// </summary>
    public class VisitorQuestClaimedRequest : StaticEvent<VisitorQuestClaimedRequest.Delegate, Person>
    {
        public delegate void Delegate(Person person);
    }
}
