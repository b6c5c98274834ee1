namespace GalraLio.MyGym.Logic.Tutorial
{
    /// <summary>
    /// A tutorial of the older preset kind, recognised by its ID; it releases what it holds in
    /// OnDestroy when the game mode ends.
    /// </summary>
    public abstract class TutorSequenceBase
    {
        public abstract string ID { get; }

        public abstract void OnDestroy();
    }
}
