// Stand-in for the Unity player: starts the game's first scene and turns lines typed on standard input into
// key presses (up, down, left, right, enter, back, menu or any KeyCode name), "wait N", "screen", "type TEXT" and "quit".
using System;
using System.IO;
using System.Threading;

namespace UnityPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string persistent = "./.player-data", streaming = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--persistent") persistent = args[i + 1];
                else if (args[i] == "--streaming") streaming = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: Player [--persistent DIR] [--streaming DIR]");
                    return 2;
                }
            }
            if (streaming == null) streaming = Path.Combine(RepoRoot(), "StreamingAssets");

            PlayerHost host = new PlayerHost();
            host.Start(persistent, streaming);
            Thread input = new Thread(() =>
            {
                string line;
                while (!host.Ended && (line = Console.In.ReadLine()) != null)
                {
                    string output = host.Handle(line);
                    if (output != null) Console.Out.WriteLine(output);
                }
                host.Stop();
            }) { IsBackground = true };
            input.Start();
            while (!host.Ended) Thread.Sleep(50);
            return 0;
        }

        // The folder holding Texas.sln, above the program or the working directory.
        static string RepoRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Texas.sln"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }
    }
}
