// Stand-in game server, console entry: dotnet run --project stubs/GameServer -- [--http P] [--socks P] [--data DIR] [--update]
using System.Text.Json.Nodes;

namespace GameServer;

static class Program
{
    static void Main(string[] args)
    {
        int http = 18200, socks = 18206;
        var pc = Path.Combine("StreamingAssets", "PublishConfig.json");
        if (File.Exists(pc) && JsonNode.Parse(File.ReadAllText(pc))?["proxy"] is JsonNode p)
        {
            http = (int)p["portHttp"]; socks = (int)p["portSocket"];
        }
        string data = Path.Combine(Path.GetTempPath(), "texas-gameserver");
        var sv = new Server();
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--http": http = int.Parse(args[++i]); break;
                case "--socks": socks = int.Parse(args[++i]); break;
                case "--data": data = args[++i]; break;
                case "--update": sv.Update = true; break;
                default: Console.Error.WriteLine("usage: GameServer [--http PORT] [--socks PORT] [--data DIR] [--update]"); return;
            }
        }
        sv.Start(http, socks, data);
        var quit = new ManualResetEvent(false);
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; quit.Set(); };
        quit.WaitOne();
        sv.Stop();
    }
}
