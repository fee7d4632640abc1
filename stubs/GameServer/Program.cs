// Stands in for the game's HTTP server host: starts the in-memory server on loopback and runs until killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/";
            string version = Environment.GetEnvironmentVariable("GAME_SERVER_VERSION") ?? "v0.1";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--url") url = args[i + 1];
                if (args[i] == "--version") version = args[i + 1];
            }

            new Server(url, version).Start();
            Console.WriteLine("Game server stand-in listening on " + url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
