/*
 * Reads the command-line options, starts a GameHost over the data folder with RealTime on, and
 * hands Play a per-frame callback together with a time limit. The callback prints three
 * milestones, once each, and returns true once host.Frames reaches the --frames count. After Play
 * returns, Main notes whether the engine asked to quit and prints host.Report(). An unknown option
 * or a missing folder exits with 2; a finished run exits with 0.
 */
using System;
using System.Globalization;
using System.IO;

namespace MyGym.Host
{
    /// <summary>
    /// dotnet run --project host -- [--data FOLDER] [--frames N] [--seconds S]
    /// Starts the game over the data folder (default: ./mygym-data) and runs frames until the game
    /// quits, or for N frames, or for S seconds of real time.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The defaults mean no limit: int.MaxValue frames and infinite seconds, so only the
            // game quitting ends the run.
            string data = Path.Combine(Directory.GetCurrentDirectory(), "mygym-data");
            int frames = int.MaxValue;
            double seconds = double.PositiveInfinity;
            for (int i = 0; i < args.Length; i++)
            {
                // Null when the option is the last argument, so "--data" with nothing after it
                // leaves data null, which the check below reports.
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--data":
                        data = value;
                        // Skips the value just consumed, so it is not read as an option on the
                        // next pass.
                        i++;
                        break;
                    case "--frames":
                        frames = int.Parse(value, CultureInfo.InvariantCulture);
                        i++;
                        break;
                    case "--seconds":
                        seconds = double.Parse(value, CultureInfo.InvariantCulture);
                        i++;
                        break;
                    default:
                        Console.Error.WriteLine("Usage: dotnet run --project host -- [--data FOLDER] [--frames N] [--seconds S]");
                        return 2;
                }
            }

            if (data == null)
            {
                Console.Error.WriteLine("--data needs a folder");
                return 2;
            }

            Console.WriteLine($"Host: data folder {Path.GetFullPath(data)}");
            var host = GameHost.Start(data);
            host.RealTime = true;
            // Infinity is mapped to TimeSpan.MaxValue because TimeSpan.FromSeconds throws on an
            // infinite value.
            var limit = double.IsInfinity(seconds) ? TimeSpan.MaxValue : TimeSpan.FromSeconds(seconds);
            // One flag per milestone, so each line is printed only on the first frame it becomes
            // true.
            bool inGame = false, saved = false, splash = false;
            host.Play(() =>
            {
                if (!inGame && host.InGame)
                {
                    inGame = true;
                    Console.WriteLine($"Host: the game is in its Game state (frame {host.Frames})");
                }

                if (!splash && host.SplashRemoved)
                {
                    splash = true;
                    Console.WriteLine($"Host: the splash is removed (frame {host.Frames})");
                }

                // The save file counts only if it was written at or after host.StartTime, so a
                // file left over from an earlier run does not trigger this line.
                if (!saved && File.Exists(host.SavePath) && File.GetLastWriteTimeUtc(host.SavePath) >= host.StartTime)
                {
                    saved = true;
                    Console.WriteLine($"Host: the game wrote its save (frame {host.Frames})");
                }

                // With --frames 100, this is false up to frame 99 and true from frame 100 on.
                return host.Frames >= frames;
            }, limit);

            if (UnityEngine.Engine.QuitRequested) Console.WriteLine("Host: the game quit");
            Console.WriteLine(host.Report());
            return 0;
        }
    }
}
