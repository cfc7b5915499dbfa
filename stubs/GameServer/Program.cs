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
            // The operator's console; without one (end of input) the server runs on.
            for (string line; (line = Console.ReadLine()) != null; )
            {
                if (line.Trim().Length > 0 && !server.Command(line))
                {
                    Console.WriteLine(Usage);
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }

        public const string Usage = "give ACCOUNT ITEM COUNT   an item of ItemConf (1 coins, 2 rainbow coins)\n"
            + "exp ACCOUNT AMOUNT        exp, levelling up as play does\n"
            + "code WORD ITEM COUNT      a gift code for an item of ItemConf\n"
            + "draw ACCOUNT RESULT       the next lucky draw's result (1-24)\n"
            + "ACCOUNT is the device id of an account that has logged in.";
    }
}
