using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;
using Server = GameServer.Server;

namespace Tests
{
    // Starts the stand-in server in-process on free loopback ports and the game through the player, as the README does,
    // with a copy of StreamingAssets whose proxy points at this server and a persistent folder of its own.
    public sealed class GameRun : IDisposable
    {
        public readonly Server Server;
        public readonly string Dir;
        readonly Process player;
        readonly StringBuilder output = new StringBuilder();

        public GameRun(Action<Server> setup = null, Func<string, string> config = null, string dir = null, Server server = null)
        {
            Dir = dir ?? Directory.CreateTempSubdirectory("texas-").FullName;
            Server = server;
            if (Server == null)
            {
                Server = new Server { RobotDelay = 0.2 };
                if (setup != null) setup(Server);
                Server.Start(0, 0, Path.Combine(Dir, "server"));
            }
            string root = typeof(GameRun).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
            string streaming = Path.Combine(Dir, "StreamingAssets");
            Directory.CreateDirectory(streaming);
            foreach (string f in Directory.GetFiles(Path.Combine(root, "StreamingAssets")))
                File.Copy(f, Path.Combine(streaming, Path.GetFileName(f)), true);
            string publish = File.ReadAllText(Path.Combine(streaming, "PublishConfig.json"))
                .Replace("18200", Server.HttpPort.ToString()).Replace("18206", Server.SocksPort.ToString());
            File.WriteAllText(Path.Combine(streaming, "PublishConfig.json"), config == null ? publish : config(publish));

            ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\""
                + " --persistent \"" + Path.Combine(Dir, "player") + "\" --streaming \"" + streaming + "\"")
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            player = Process.Start(psi);
            player.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            player.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            player.BeginOutputReadLine();
            player.BeginErrorReadLine();
        }

        public string Output { get { lock (output) return output.ToString(); } }

        public void Send(string line) { player.StandardInput.WriteLine(line); player.StandardInput.Flush(); }

        // Waits until the player's output (after position from) holds text; false on time-out.
        public bool WaitFor(string text, double seconds = 30, int from = 0)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                string o = Output;
                if (o.IndexOf(text, Math.Min(from, o.Length), StringComparison.Ordinal) >= 0) return true;
                if (player.HasExited) return false;
                Thread.Sleep(100);
            }
            return false;
        }

        // The current screen as the player prints it for "screen".
        public string Screen()
        {
            int from = Output.Length;
            Send("screen");
            if (!WaitFor("--- end ---", 20, from)) return "";
            string o = Output;
            int start = o.IndexOf("--- screen", from, StringComparison.Ordinal);
            int end = o.IndexOf("--- end ---", start, StringComparison.Ordinal);
            return o.Substring(start, end - start);
        }

        // Waits until the screen of the given scene holds text.
        public bool WaitForScreen(string scene, string text, double seconds = 30)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds && !player.HasExited)
            {
                string s = Screen();
                if (s.StartsWith("--- screen " + scene + " ") && s.Contains(text)) return true;
                Thread.Sleep(300);
            }
            return false;
        }

        // Signs in as a new guest, declines the guide prompt and closes what the first start puts up (check-in,
        // activities) until the hall menu takes keys. Returns the player's record on the server.
        internal GameServer.User ToHall()
        {
            for (int i = 0; i < 60 && !Output.Contains("showLoginView") && !Output.Contains("hall scene start"); i++) Thread.Sleep(1000);
            if (!Output.Contains("hall scene start"))
            {
                Thread.Sleep(1500);
                Send("enter");
            }
            Assert.True(WaitFor("firstLogin ...", 60), Output);
            for (int i = 0; i < 20 && Output.Contains("is firstLogin") && !WaitFor("新手引导提示 取消", 1); i++) Send("back");
            for (int i = 0; i < 40 && !Output.Contains("hide ActivityView"); i++)
            {
                string s = Screen();
                if (s.Contains("ui_CheckInView") && !s.Contains("ui_award_items")) Send("enter");
                else if (s.Contains("(Clone)")) Send("back");
                Thread.Sleep(1000);
            }
            Assert.Contains("hide ActivityView", Output);
            Thread.Sleep(1000);
            lock (Server.Game) return Server.Game.Store.users.Values.Single();
        }

        // The server's open connections (HTTP proxy and game socket).
        internal System.Collections.Generic.ICollection<System.Net.Sockets.TcpClient> OpenConnections()
        {
            return ((System.Collections.Concurrent.ConcurrentDictionary<System.Net.Sockets.TcpClient, bool>)typeof(Server)
                .GetField("open", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server)).Keys;
        }

        // The server resets the game's connections while it is in the hall: the hall notices, connects again and logs in
        // with the account it keeps, then shows the server's coins.
        internal void ResetInTheHall(GameServer.User u)
        {
            int from = Output.Length;
            lock (Server.Game) u.coins += 1234;
            foreach (System.Net.Sockets.TcpClient c in OpenConnections()) c.Client.Close(0);
            Assert.True(WaitForScreen("hall", "网络连接异常", 5), Screen());
            Assert.True(WaitFor("\"cmd\":1", 30, from), Output.Substring(from));
            lock (Server.Game) Assert.Single(Server.Game.Online);
            Assert.True(WaitForScreen("hall", "ui_coins: " + u.coins + "\n", 20), Screen());
        }

        public bool Exited(double seconds) { return player.WaitForExit(TimeSpan.FromSeconds(seconds)); }

        public void Dispose()
        {
            if (!player.HasExited)
            {
                try { Send("quit"); } catch (IOException) { }
                if (!player.WaitForExit(5000)) player.Kill(true);
            }
            Server.Stop();
        }
    }
}
