using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the game on a data folder (--data &lt;dir&gt;, else $GAME_DATA, else ./data), with no network if --offline,
    /// then reads commands from standard input, one a line, echoing each ("&gt; line") before its output, until `quit`
    /// or the end of input. Lines starting with # are echoed as comments.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("GAME_DATA");
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data")
                    data = args[i + 1];
            if (string.IsNullOrEmpty(data))
                data = Path.Combine(Directory.GetCurrentDirectory(), "data");

            Console.WriteLine("data folder " + Path.GetFullPath(data));
            Game.Start(Path.GetFullPath(data), Array.IndexOf(args, "--offline") >= 0);
            Console.WriteLine("started: scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
                + ", profile " + (PlayfabController.instance != null && PlayfabController.instance.isLoaded ? "loaded" : "not loaded"));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                Console.WriteLine("> " + line);
                if (line.StartsWith("#"))
                    continue;
                Console.Write(Game.Command(line));
                if (Game.Quitted)
                    return 0;
            }
            Application.Quit();
            return 0;
        }
    }
}
