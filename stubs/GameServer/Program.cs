// Starts the game server's stand-in (see GameServer.cs) at the address of the game's network
// settings and serves until Ctrl+C: dotnet run --project stubs/GameServer, then the host.
using System;
using System.Threading;

namespace MyGym.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var server = new GameServer(GameServer.SettingsAddress))
            {
                server.Log = Console.WriteLine;
                server.Start();
                Console.WriteLine($"Game server stand-in: listening at {server.Address} (Ctrl+C stops it)");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
            }

            return 0;
        }
    }
}
