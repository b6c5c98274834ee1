namespace GalraLio.MyGym.Logic.Core
{
    /// <summary>
    /// Stage of the application: starting up, loading the game scene, playing, reloading.
    /// </summary>
    public enum GameState
    {
        Startup,
        Loading,
        Game,
        Reloading
    }
}
