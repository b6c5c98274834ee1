namespace GalraLio.MyGym.Logic.Quests
{
    /// <summary>
    /// A quest whose timer is checked on every time update: it reports when its time has run out.
    /// </summary>
    public interface IBaseQuestLogicTime
    {
        void UpdateTime();
    }
}
