/*
 * Quest signals, most of them generic over a quest logic type and its data type. Each quest kind
 * therefore gets its own closed signal type and binding, and listeners receive the TLogic
 * instance.
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Quests.DailyQuest;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    [Implements]
    public class VisitorQuestsUpdated : Signal<int, int> { }
    
    /// <summary>
    /// The constraint ties TLogic to BaseQuestLogic&lt;TLogic, TData&gt;, so TLogic must name
    /// itself as the first type argument.
    /// </summary>
    public class QuestCompleted<TLogic, TData> :  Signal<TLogic> 
        where TLogic : BaseQuestLogic<TLogic, TData>
        where TData : GalraLio.MyGym.Data.Quests.BaseQuestData { }

    
    public class QuestClaimed<TLogic, TData> : Signal<TLogic> 
        where TLogic : BaseQuestLogic<TLogic, TData>
        where TData : GalraLio.MyGym.Data.Quests.BaseQuestData { }

    
    public class QuestTimeRunOut<TLogic, TData> : Signal<TLogic>
        where TLogic : BaseQuestLogic<TLogic, TData>
        where TData : GalraLio.MyGym.Data.Quests.BaseQuestData { }
    
    
    /// <summary>
    /// Carries two DailyQuest instances in one dispatch.
    /// </summary>
    public class DailyQuestReplaced : Signal<DailyQuest, DailyQuest> { }
    
    public class QuestSeen<TLogic, TData> : Signal<TLogic>
        where TLogic : BaseQuestLogic<TLogic, TData>
        where TData : GalraLio.MyGym.Data.Quests.BaseQuestData { }
}
