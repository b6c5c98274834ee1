using MyGym.Server;

namespace MyGym.Tests.Start
{
    /// <summary>
    /// The game server's stand-in, started in this process at the game's network settings' address
    /// for one test, so that its state is the test's own; disposing it stops it.
    /// </summary>
    internal static class ServerStandIn
    {
        public static GameServer Start()
        {
            var server = new GameServer(GameServer.SettingsAddress);
            server.Start();
            return server;
        }
    }
}
