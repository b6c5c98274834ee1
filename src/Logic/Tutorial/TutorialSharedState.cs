namespace GalraLio.MyGym.Logic.Tutorial
{
    /// <summary>
    /// Tutorial flags that outlive a game mode context (bound across contexts in the app context).
    /// </summary>
    public class TutorialSharedState
    {
        public bool LinaGymTutorialNeeded { get; set; }
    }
}
