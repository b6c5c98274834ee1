using System;

namespace GalraLio.MyGym.Logic.Serialization
{
    /// <summary>
    /// A part of the game state that is written to and read from the save. Loading a save calls
    /// OnPreLoad, then Deserialize (InitDefaultData when the save has no data for it) and OnLoaded,
    /// then OnPostLoad; a new game without a save calls InitDefaultData and OnLoadSkipped.
    /// </summary>
    public interface IPersistent
    {
        /// <summary>
        /// Persistents are loaded in the order of their priority.
        /// </summary>
        Priority LoadPriority { get; }

        void OnPreLoad();

        void InitDefaultData();

        /// <summary>
        /// success is false when this persistent could not be read from the save.
        /// </summary>
        void OnLoaded(bool success);

        /// <summary>
        /// Called once every persistent is loaded, with the time that passed since the save was
        /// written and the time of loading.
        /// </summary>
        void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC);

        void OnLoadSkipped();
    }

    /// <summary>
    /// A persistent whose saved data is the model T.
    /// </summary>
    public interface IPersistent<T> : IPersistent
    {
        T Serialize();

        /// <summary>
        /// Returns false when the data could not be taken over.
        /// </summary>
        bool Deserialize(T obj);
    }
}
