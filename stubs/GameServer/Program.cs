// Stand-in for the game's server: the console program; starts the server and waits.
using System;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        /// <summary>Arguments: the gateway port (5577) and the game port (0 = a free one).</summary>
        public static void Main(string[] args)
        {
            StandInServer server = new StandInServer();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 5577, args.Length > 1 ? int.Parse(args[1]) : 0);
            Console.WriteLine("Gateway on 127.0.0.1:" + server.GatePort + ", game server on 127.0.0.1:" + server.GamePort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
