using GalraLio.MyGym.Core.Network;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Network
{
    // The game server is not running: every call fails as the network core allows, and the status
    // the game shows (the internet indicator, the bank's purchase check) follows the failure.
    [Collection(EngineCollection.Name)]
    public class ServerRulesTests
    {
        [Fact]
        public void Starting_the_session_without_a_server_fails_and_leaves_the_network_status_failed()
        {
            using (var game = new StartedGame())
            {
                // The start's StartNetworkSessionCommand found no server; the game plays offline.
                var session = game.Get<Session>();
                var network = game.Get<INetworkStatusChecker>();
                Assert.False(session.SessionStarted);
                Assert.Equal(GenericNetworkStatus.ConnectionFailed, network.CurrentStatus);

                // Trying again fails the same way and keeps the status.
                Assert.NotEqual(LoginStatus.OK, game.Wait(session.TryStartSession()));
                Assert.Equal(GenericNetworkStatus.ConnectionFailed, network.CurrentStatus);
            }
        }
    }
}
