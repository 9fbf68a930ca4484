// The Unity player's frame loop: Update every frame with the real time passed, and the user's
// commands read from stdin (click, type, toggle, wait, screen, quit).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace UnityPlayer
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var host = new Host();
            var commands = new BlockingCollection<string>();
            // ReadLine blocks, so input is read on a background thread and passed through the
            // blocking collection; end of input queues "quit" so the loop still stops.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                commands.Add("quit");
            }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            // Because timing starts here, the first frame's delta is near zero.
            var last = clock.Elapsed;
            var waitUntil = TimeSpan.Zero;
            while (!Application.isQuitting)
            {
                var now = clock.Elapsed;
                host.Frame((float)(now - last).TotalSeconds);
                last = now;

                // Takes at most one command per frame, and none before a pending wait ends; frames
                // keep running in the meantime.
                if (now >= waitUntil && commands.TryTake(out var command))
                {
                    Console.WriteLine("> " + command);
                    var parts = command.Trim().Split(' ', 2);
                    if (parts[0] == "quit")
                    {
                        break;
                    }
                    if (parts[0] == "wait" && parts.Length > 1)
                    {
                        // Invariant culture makes "wait 1.5" mean one and a half seconds on any
                        // locale, counted from this frame's time.
                        if (double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                        {
                            waitUntil = now + TimeSpan.FromSeconds(seconds);
                        }
                        else
                        {
                            Console.WriteLine("usage: wait SECONDS");
                        }
                    }
                    else
                    {
                        // Everything else, blank lines included, goes to Host.Execute; TrimEnd
                        // drops the newline Screen leaves after its last entry.
                        var output = host.Execute(command);
                        if (output.Length > 0)
                        {
                            Console.WriteLine(output.TrimEnd());
                        }
                    }
                }
                // Pauses about 20 ms between frames; Frame gets the measured time, not this value.
                Thread.Sleep(20);
            }
        }
    }
}
