/*
 * Parses the command line, starts a Player, then feeds it commands from standard input until it
 * stops. A background thread reads lines into a blocking collection. The main thread either runs a
 * queued command or ticks one frame, so the game keeps running between commands. End of input
 * becomes a quit.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: dotnet run --project host -- --server 127.0.0.1:5055 --name CHARACTER [--phone],
    /// then one command a line on standard input (see README.md).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = "127.0.0.1:5055", name = null;
            bool phone = false, bad = false;
            // A flag that takes a value needs one after it: "--name" as the last argument, or any
            // unknown argument, sets bad, and so exits with 2, as does a missing --name.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--server" && i + 1 < args.Length)
                    server = args[++i];
                else if (args[i] == "--name" && i + 1 < args.Length)
                    name = args[++i];
                else if (args[i] == "--phone")
                    phone = true;
                else
                    bad = true;
            }
            if (name == null || bad)
            {
                Console.Error.WriteLine("usage: host [--server HOST:PORT] --name CHARACTER [--phone]");
                return 2;
            }
            // UTF-8 both ways so non-ASCII character names and game text pass through the console.
            Console.OutputEncoding = Encoding.UTF8;
            Console.InputEncoding = Encoding.UTF8;

            Player player;
            try
            {
                // A failed start exits with 1 and prints the exception message.
                player = Player.Start(server, name, phone);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }

            // Standard input is read on its own thread so that frames keep running while it waits.
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            });
            // Background, so a reader still blocked in ReadLine does not keep the process alive
            // after Main returns.
            reader.IsBackground = true;
            reader.Start();

            while (!player.Stopped)
            {
                string line;
                // TryTake does not block, so an empty queue falls through to a single frame tick.
                if (lines.TryTake(out line))
                {
                    line = line.Trim();
                    // Blank lines and lines starting with "#" are skipped without running a frame.
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    // Each command is echoed before it runs, through the same printer the game
                    // uses.
                    EngineLoop.Print("> " + line);
                    player.Run(line);
                }
                else if (lines.IsCompleted)
                    player.Run("quit");
                else
                    player.Frames(1.0 / 40);
            }
            return 0;
        }
    }
}
