// The program's start, as Unity's player: runs frames in real time and takes commands from standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace Example
{
    public static class Program
    {
        // Example [--gate IP:PORT] [--device ID]
        public static void Main(string[] args)
        {
            string gate = "127.0.0.1:5577";
            string device = "device-" + Environment.MachineName;
            // Arguments are read in pairs of flag and value. An unknown flag is skipped along with
            // the word after it, and a lone last word is ignored. So "--gate box:6000 --device
            // pc1" sets both values, while a bare "--gate" keeps the defaults.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--gate")
                {
                    gate = args[i + 1];
                }
                else if (args[i] == "--device")
                {
                    device = args[i + 1];
                }
            }
            // The last colon splits host from port, so "box:6000" gives host "box" and port 6000.
            int colon = gate.LastIndexOf(':');
            Host.Configure(Host.FindSrc(), Path.Combine(AppContext.BaseDirectory, "persistent"), device);

            BlockingCollection<string> lines = new BlockingCollection<string>();
            // Console reads block, so a background thread queues each line. The main loop stays
            // free to step frames, and the thread does not keep the process alive.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                // Marking the queue complete at end of input makes IsCompleted true once the lines
                // already queued have been drained.
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            Host host = new Host(Console.Out);
            host.Start(gate.Substring(0, colon), int.Parse(gate.Substring(colon + 1)));
            // The end of the input ends the program, as quit does.
            while (!host.Ended && !lines.IsCompleted)
            {
                string command;
                // A waiting command always runs before the next frame; Step runs only when the
                // queue is empty.
                if (lines.TryTake(out command))
                {
                    host.Execute(command);
                }
                else
                {
                    host.Step();
                }
            }
        }
    }
}
