// Stand-in for the game's servers: listeners on 127.0.0.1 for the HTTP proxy (also a plain HTTP
// server, keyed by path) and the SOCKS5 proxy whose every CONNECT reaches the game protocol.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GameServer;

public class Server
{
    TcpListener http, socks;
    Thread ticker;
    volatile bool stopped;
    internal Game Game;
    internal HttpApi Api;

    /// <summary>Folder holding config/, update/ and server.json.</summary>
    public string FilesDir = Path.Combine(AppContext.BaseDirectory, "GameServerFiles");
    /// <summary>When true the hot-update check offers the files under update/.</summary>
    public bool Update;
    /// <summary>Seconds a robot thinks (1..2 times this) and a player has for a turn; tests may shorten them.</summary>
    public double RobotDelay = 1, TurnSeconds = 15;
    readonly System.Collections.Concurrent.ConcurrentDictionary<TcpClient, bool> open = new();
    public int HttpPort => ((IPEndPoint)http.LocalEndpoint).Port;
    public int SocksPort => ((IPEndPoint)socks.LocalEndpoint).Port;

    public static void Log(string s) => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + s);

    /// <summary>Starts both listeners (port 0 picks a free one); dataDir null keeps accounts in memory.</summary>
    public void Start(int httpPort, int socksPort, string dataDir)
    {
        Game = new Game(this, dataDir);
        Api = new HttpApi(this);
        http = new TcpListener(IPAddress.Loopback, httpPort); http.Start();
        socks = new TcpListener(IPAddress.Loopback, socksPort); socks.Start();
        Accept(http, ServeHttp);
        Accept(socks, ServeSocks);
        ticker = new Thread(() => { while (!stopped) { Thread.Sleep(50); Game.Tick(); } }) { IsBackground = true };
        ticker.Start();
        Log($"server: http 127.0.0.1:{HttpPort} socks5 127.0.0.1:{SocksPort} data {dataDir ?? "(memory)"} update {Update}");
    }

    public void Stop()
    {
        stopped = true;
        http.Stop(); socks.Stop();
        foreach (var c in open.Keys) c.Close();
        Game.Close();
    }

    /// <summary>The last SMS code sent to a phone (the stand-in's "SMS" is its log and this).</summary>
    public string SmsCode(string phone) { lock (Game) return Game.Store.sms.GetValueOrDefault(phone); }

    /// <summary>Credits a paid order (as the billing backend would report it); false if unknown.</summary>
    public bool Charge(long uid, string chargingPoint) { lock (Game) return Game.Charge(uid, chargingPoint); }

    /// <summary>The billing service's verdict on an order (uid, charging point) sent to /pay; null leaves every order unpaid.</summary>
    public Func<long, string, bool> Billing;

    void Accept(TcpListener l, Action<TcpClient> serve)
    {
        new Thread(() =>
        {
            while (!stopped)
            {
                TcpClient c;
                try { c = l.AcceptTcpClient(); } catch { return; }
                c.NoDelay = true;
                open[c] = true;
                new Thread(() => { try { serve(c); } catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { } finally { c.Close(); open.TryRemove(c, out _); } }) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    static string ReadLine(Stream s)
    {
        var b = new List<byte>();
        int c;
        while ((c = s.ReadByte()) >= 0 && c != '\n') if (c != '\r') b.Add((byte)c);
        if (c < 0 && b.Count == 0) return null;
        return Encoding.UTF8.GetString(b.ToArray());
    }

    static byte[] ReadExact(Stream s, int n)
    {
        var b = new byte[n];
        for (int o = 0; o < n;) { int r = s.Read(b, o, n - o); if (r <= 0) throw new IOException("closed"); o += r; }
        return b;
    }

    void ServeHttp(TcpClient c)
    {
        var s = new BufferedStream(c.GetStream());
        while (true)
        {
            string line = ReadLine(s);
            if (line == null) return;
            if (line == "") continue;
            var parts = line.Split(' ');
            var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string l; !string.IsNullOrEmpty(l = ReadLine(s));)
            {
                int i = l.IndexOf(':');
                if (i > 0) h[l[..i].Trim()] = l[(i + 1)..].Trim();
            }
            if (h.GetValueOrDefault("Expect", "").Contains("100-continue")) { s.Write("HTTP/1.1 100 Continue\r\n\r\n"u8); s.Flush(); }
            byte[] body = [];
            // When a request carries both Content-Length and Transfer-Encoding, Content-Length
            // wins here, whereas HTTP/1.1 has Transfer-Encoding override Content-Length.
            if (h.TryGetValue("Content-Length", out var cl)) body = ReadExact(s, int.Parse(cl));
            else if (h.GetValueOrDefault("Transfer-Encoding", "").Contains("chunked"))
            {
                var ms = new MemoryStream();
                for (int n; (n = Convert.ToInt32(ReadLine(s).Split(';')[0], 16)) > 0; ReadLine(s)) ms.Write(ReadExact(s, n));
                while (!string.IsNullOrEmpty(ReadLine(s))) { }
                body = ms.ToArray();
            }
            string target = parts[1];
            var uri = target.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? new Uri(target) : new Uri("http://" + h.GetValueOrDefault("Host", "localhost") + target);
            var (status, type, data) = Api.Handle(parts[0], uri, Encoding.UTF8.GetString(body));
            int from = 0, to = data.Length - 1;
            var range = h.GetValueOrDefault("Range");
            if (status == 200 && range != null && range.StartsWith("bytes="))
            {
                // A suffix range such as bytes=-500 is read here as bytes 0 to 500, whereas HTTP
                // means the last 500 bytes. A start past the end of the data gets an empty 206
                // here, not the 416 that HTTP gives.
                var r = range[6..].Split('-');
                from = r[0] == "" ? 0 : int.Parse(r[0]);
                if (r.Length > 1 && r[1] != "") to = Math.Min(to, int.Parse(r[1]));
                status = 206;
            }
            int len = Math.Max(0, to - from + 1);
            bool close = h.GetValueOrDefault("Connection", "").Equals("close", StringComparison.OrdinalIgnoreCase)
                || h.GetValueOrDefault("Proxy-Connection", "").Equals("close", StringComparison.OrdinalIgnoreCase) || parts[2] == "HTTP/1.0";
            var head = new StringBuilder($"HTTP/1.1 {status} {(status == 404 ? "Not Found" : status == 206 ? "Partial Content" : "OK")}\r\n");
            head.Append($"Content-Type: {type}\r\nContent-Length: {len}\r\n");
            if (status == 206) head.Append($"Content-Range: bytes {from}-{to}/{data.Length}\r\n");
            head.Append(close ? "Connection: close\r\n\r\n" : "Connection: keep-alive\r\n\r\n");
            s.Write(Encoding.ASCII.GetBytes(head.ToString()));
            if (parts[0] != "HEAD" && len > 0) s.Write(data, from, len);
            s.Flush();
            Log($"http {parts[0]} {uri} -> {status} {len}b" + (range != null ? " " + range : ""));
            if (close) return;
        }
    }

    void ServeSocks(TcpClient c)
    {
        var s = c.GetStream();
        int first = s.ReadByte();
        if (first < 0) return;
        byte[] pre = null;
        if (first == 5)
        {
            // The offered methods are read and ignored, and "no authentication" (0) is always
            // chosen. A SOCKS5 server picks only from the offered methods and answers 0xFF when
            // none suits.
            var m = ReadExact(s, 1); ReadExact(s, m[0]);
            s.Write([5, 0]);
            // The command byte q[1] is not checked, so BIND and UDP ASSOCIATE get the same success
            // reply as CONNECT. A SOCKS5 server answers a command it does not support with reply
            // code 7.
            var q = ReadExact(s, 4);
            string host = q[3] switch
            {
                1 => new IPAddress(ReadExact(s, 4)).ToString(),
                4 => new IPAddress(ReadExact(s, 16)).ToString(),
                _ => Encoding.ASCII.GetString(ReadExact(s, ReadExact(s, 1)[0])),
            };
            var pb = ReadExact(s, 2);
            s.Write([5, 0, 0, 1, 127, 0, 0, 1, pb[0], pb[1]]);
            Log($"socks5 CONNECT {host}:{pb[0] << 8 | pb[1]} -> game");
        }
        else pre = [(byte)first];
        new Conn(Game, c, s).Run(pre);
    }
}

/// <summary>One game socket: frames u16 len | u16 cmd | u32 0 | u32 0 | msgpack map, both ways.</summary>
class Conn
{
    readonly Game game;
    readonly TcpClient client;
    readonly Stream s;
    public User User;
    public Table Table;
    public bool Closed;

    public Conn(Game g, TcpClient c, Stream st) { game = g; client = c; s = st; }

    public void Run(byte[] pre)
    {
        try
        {
            while (true)
            {
                var hb = new byte[2];
                int got = 0;
                if (pre != null) { hb[0] = pre[0]; got = 1; pre = null; }
                while (got < 2) { int r = s.Read(hb, got, 2 - got); if (r <= 0) return; got += r; }
                var body = new byte[hb[0] << 8 | hb[1]];
                for (int o = 0; o < body.Length;) { int r = s.Read(body, o, body.Length - o); if (r <= 0) return; o += r; }
                int cmd = body[0] << 8 | body[1];
                var msg = MsgPack.Unpack(body[10..]) as Dictionary<string, object> ?? new();
                game.Handle(this, cmd, msg);
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        finally { Closed = true; game.Closed(this); }
    }

    /// <summary>Sends the reply envelope {code, msg, data}.</summary>
    public void Send(int cmd, int code, object data, string msg = "")
    {
        if (Closed) return;
        var p = MsgPack.Pack(new Dictionary<string, object> { ["code"] = code, ["msg"] = msg, ["data"] = data });
        var f = new byte[12 + p.Length];
        f[0] = (byte)((10 + p.Length) >> 8); f[1] = (byte)(10 + p.Length);
        f[2] = (byte)(cmd >> 8); f[3] = (byte)cmd;
        p.CopyTo(f, 12);
        Server.Log($"send {User?.uid} {Game.CmdName(cmd)} {code} {msg} {Game.Short(data)}");
        try { lock (s) { s.Write(f); s.Flush(); } } catch (Exception e) when (e is IOException or ObjectDisposedException) { Closed = true; }
    }

    public void Close() { Closed = true; client.Close(); }
}
