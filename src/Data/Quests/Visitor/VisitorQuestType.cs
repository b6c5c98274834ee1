namespace GalraLio.MyGym.Data.Quests.Visitor
{
    /// <summary>
    /// Kind of a visitor quest objective: one exercise done a number of times, or a stat (arms,
    /// legs...) raised by a number of points.
    /// </summary>
    public enum VisitorQuestType
    {
        None,
        Exercise,
        Stats,
        Matching
    }
}
