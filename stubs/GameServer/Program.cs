// Game server stand-in (not the game's real server): the console program around GameServer.Server.
// Usage: dotnet run --project stubs/GameServer -- PORT [WORLD_JSON]
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine("Game server stand-in: NOT the game's real server, only a small loopback server for the client scripts.");
            Console.WriteLine("Its world is read from a JSON file and kept in memory; nothing is saved.");
            int port = args.Length > 0 ? int.Parse(args[0]) : 5055;
            string world = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "world.json");
            var server = new Server(world);
            Console.WriteLine("world " + world + ", listening on 127.0.0.1:" + server.Start(port));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
