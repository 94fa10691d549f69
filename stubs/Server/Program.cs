// Stand-in for the game's server: starts GameServer and waits.
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        /// <summary>
        /// Port: the first argument, else GAME_SERVER_PORT, else 5080.
        /// </summary>
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5080";
            var server = new GameServer();
            server.Start(int.Parse(port));
            Console.WriteLine("Listening; set GAME_SERVER_URL=" + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
