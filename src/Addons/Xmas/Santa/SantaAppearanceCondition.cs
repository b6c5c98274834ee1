namespace GalraLio.MyGym.Addons.Xmas.Santa
{
    /// <summary>
    /// Santa is in the city while the Christmas tree is: from the start of the event to its hard
    /// end.
    /// </summary>
    public class SantaAppearanceCondition
    {
        [Inject]
        public XmasTimeline Timeline { get; set; }

        public bool IsTrue => Timeline.ItsTimeToShowXmasTreeAndSanta;
    }
}
