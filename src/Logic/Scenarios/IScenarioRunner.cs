namespace GalraLio.MyGym.Logic.Scenarios
{
    /// <summary>
    /// Plays scenarios (tutorial sequences, cut scenes): Run spawns an instance of the prefab and
    /// keeps it active until Stop with its id.
    /// </summary>
    public interface IScenarioRunner
    {
        T Run<T>(T prefab) where T : Scenario;

        void Stop(string id);
    }
}
