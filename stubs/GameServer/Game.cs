// Stand-in game server: accounts, players' state and the answers to the game socket's requests.
using System.Text.Json;
using System.Text.Json.Nodes;
using Map = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer;

class Acc { public string pw, type, phone; public long uid; }

class Mail { public int mid, status, type; public long fid = -1; public string title, content, grid_1 = "", grid_2 = "", grid_3 = "", endTime = "", fNick = ""; }

class User
{
    public long uid, coins, bean, battleCoins, bonus, gold, score, normalScore, battleScore, happyCredit, vipPoints, vipExp, vipExpire, silverCardEnd, goldCardEnd;
    public string nick, avatar = "a-0", mobile = "", salvage = "", checkin = "";
    public int lucky, quickpayRem = 3, guide, guide2, mailSeq, checkins;
    public long hands, wins, bestScore = -1;
    public int[] bestCards = new int[5];
    public Dictionary<int, int> bag = new(), claimed = new();
    public List<Mail> mails = new();
    public Dictionary<string, int[]> opClaimed = new();
    public List<Dictionary<string, object>> charges = new();
}

class Store
{
    public Dictionary<string, Acc> acc = new();
    public Dictionary<long, User> users = new();
    public Dictionary<string, string> sms = new();
    public long nextUid = 10001;
}

partial class Game
{
    public readonly Server Sv;
    public Store Store = new();
    public JsonNode Cfg;
    public readonly Dictionary<long, Conn> Online = new();
    public readonly List<Table> Tables = new();
    public int NextTableId = 1;
    readonly string file;
    bool dirty;
    DateTime saveAt;
    static readonly JsonSerializerOptions Jo = new() { IncludeFields = true, WriteIndented = true };

    public Game(Server sv, string dataDir)
    {
        Sv = sv;
        Cfg = JsonNode.Parse(File.ReadAllText(Path.Combine(sv.FilesDir, "server.json")));
        if (dataDir != null)
        {
            Directory.CreateDirectory(dataDir);
            file = Path.Combine(dataDir, "accounts.json");
            if (File.Exists(file)) Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file), Jo);
        }
    }

    public void Dirty() => dirty = true;

    public void Tick()
    {
        lock (this)
        {
            foreach (var t in Tables.ToList()) t.Tick();
            if (dirty && DateTime.Now >= saveAt) Save();
        }
    }

    void Save()
    {
        dirty = false; saveAt = DateTime.Now.AddSeconds(2);
        if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(Store, Jo));
    }

    public void Close() { lock (this) { Save(); foreach (var c in Online.Values.ToList()) c.Close(); } }

    // ---- helpers ----
    public static Map M(params object[] kv) { var d = new Map(); for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1]; return d; }
    public static long L(Map m, string k) => m.TryGetValue(k, out var v) && v != null && !(v is string s && !long.TryParse(s, out _)) ? Convert.ToInt64(v) : 0;
    public static string S(Map m, string k) => !m.TryGetValue(k, out var v) ? null : v is byte[] b ? System.Text.Encoding.UTF8.GetString(b) : Convert.ToString(v);
    public static long NowMs => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    public static long NowS => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    public static string CmdName(int c) => c switch { 0 => "HEARTBEAT", 1 => "LOGIN", 2 => "TEXT", 3 => "BROADCAST", 4 => "SYSTEM", 5 => "GAME", _ => "CMD" + c };
    public static string Short(object o)
    {
        var s = JsonSerializer.Serialize(o, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        return s.Length > 300 ? s[..300] + "…" : s;
    }
    public static string Md5(string s) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(s)));
    /// <summary>The client's mobile account name for a phone (its own md5 of "mobile|" + phone + salt).</summary>
    public static string MobileAccount(string phone) => Md5("mobile|" + phone + "OPENID_SALT_PLACEHOLDER");
    public static int Week(DateTime d) => (int)((d.Date - new DateTime(1970, 1, 5)).TotalDays / 7);
    public JsonNode Room(long type) => Cfg["rooms"].AsArray().FirstOrDefault(r => (long)r["type"] == type);
    public static long J(JsonNode n, string k, long def = 0) => n?[k] == null ? def : (long)n[k];

    public void Refresh(Conn c, params string[] keys)
    {
        var u = c.User; var d = new Map();
        foreach (var k in keys) d[k] = typeof(User).GetField(k).GetValue(u);
        c.Send(4, 55, d);
        Dirty();
    }
    public void Refresh(User u, params string[] keys) { if (Online.TryGetValue(u.uid, out var c)) Refresh(c, keys); else Dirty(); }

    /// <summary>Grants "id|count" (coins, bean, bonus, battleCoins, gold or an item id) and pushes the change.</summary>
    public void Grant(User u, string award)
    {
        if (string.IsNullOrEmpty(award)) return;
        var p = award.Split('|', '*');
        long n = p.Length > 1 ? long.Parse(p[1]) : 1;
        var f = typeof(User).GetField(p[0]);
        if (f != null && f.FieldType == typeof(long)) { f.SetValue(u, (long)f.GetValue(u) + n); Refresh(u, p[0]); return; }
        if (!int.TryParse(p[0], out int id)) return;
        u.bag[id] = u.bag.GetValueOrDefault(id) + (int)n;
        if (Online.TryGetValue(u.uid, out var c)) c.Send(4, 42, new List<object> { M("change", n, "item_id", id, "num", u.bag[id]) });
        Dirty();
    }

    /// <summary>What the billing backend would tell the server after a paid order: the product of
    /// MallConfig.json with this charging point is credited, recorded and pushed.</summary>
    public bool Charge(long uid, string point)
    {
        var u = Store.users.GetValueOrDefault(uid);
        var mall = JsonNode.Parse(File.ReadAllText(Path.Combine(Sv.FilesDir, "config", "MallConfig.json")));
        var p = new[] { "bar", "tools", "activity" }.SelectMany(k => mall[k]?.AsArray() ?? new JsonArray())
            .FirstOrDefault(x => (string)x["chargingPoint"] == point || (string)x["doubleChargingPoint"] == point);
        if (u == null || p == null) return false;
        bool dbl = (string)p["doubleChargingPoint"] == point;
        long coins = J(p, "coins") * (dbl ? 2 : 1), rmb = J(p, "rmb");
        u.coins += coins; u.vipExp += rmb / 100; u.vipExpire = Math.Max(u.vipExpire, NowS) + 30 * 86400;
        if (dbl) u.quickpayRem = Math.Max(0, u.quickpayRem - 1);
        if (point.Contains("silver")) u.silverCardEnd = Math.Max(u.silverCardEnd, NowS) + 30 * 86400;
        if (point.Contains("gold")) u.goldCardEnd = Math.Max(u.goldCardEnd, NowS) + 30 * 86400;
        u.charges.Insert(0, M("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm"), "name", (string)p["name"] ?? point, "rmb", rmb, "status", "成功"));
        Refresh(u, "coins", "vipExp", "vipExpire", "quickpayRem", "silverCardEnd", "goldCardEnd");
        return true;
    }

    // ---- socket ----
    public void Handle(Conn c, int cmd, Map m)
    {
        lock (this)
        {
            int t = (int)L(m, "t");
            Server.Log($"recv {c.User?.uid} {CmdName(cmd)} t={t} {Short(m.Where(kv => kv.Key is not ("version" or "channel" or "t")).ToDictionary())}");
            try
            {
                if (cmd == 1) Login(c, t, m);
                else if (c.User == null) { if (cmd is 4 or 5) c.Send(1, 15, M("msg", "请先登录"), "请先登录"); }
                else if (cmd == 4) SystemReq(c, t, m);
                else if (cmd == 5) GameReq(c, t, m);
            }
            catch (Exception e) { Server.Log("error " + e); }
        }
    }

    public void Closed(Conn c)
    {
        lock (this)
        {
            c.Table?.Leave(c, false, 0);
            if (c.User != null && Online.GetValueOrDefault(c.User.uid) == c) Online.Remove(c.User.uid);
            Server.Log($"socket closed {c.User?.uid}");
            Dirty();
        }
    }

    public Acc NewAcc(string account, string pw, string type, string phone = null, long uid = 0)
    {
        if (uid == 0)
        {
            var nu = Cfg["newUser"];
            var u = new User { uid = Store.nextUid++, coins = J(nu, "coins"), bean = J(nu, "bean"), bonus = J(nu, "bonus") };
            u.nick = (type == "mobile" ? "玩家" : "游客") + u.uid;
            var mn = nu["mail"];
            if (mn != null) u.mails.Add(new Mail { mid = ++u.mailSeq, title = (string)mn["title"], content = (string)mn["content"], grid_1 = (string)mn["grid_1"] ?? "", grid_2 = (string)mn["grid_2"] ?? "", endTime = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd") });
            Store.users[u.uid] = u;
            uid = u.uid;
        }
        if (phone != null) Store.users[uid].mobile = phone;
        var a = new Acc { pw = pw, type = type, phone = phone, uid = uid };
        Store.acc[account] = a;
        Dirty();
        return a;
    }

    bool SmsOk(string phone, string code) => phone != null && !string.IsNullOrEmpty(code) && Store.sms.GetValueOrDefault(phone) == code;

    /// <summary>The phone a code was sent to whose mobile account name is this one.</summary>
    public string PhoneOf(string account) => Store.sms.Keys.FirstOrDefault(p => MobileAccount(p) == account);

    void Login(Conn c, int t, Map m)
    {
        string d = S(m, "d") ?? "", p = S(m, "p") ?? "";
        Store.acc.TryGetValue(d, out var a);
        if (a == null && t == 1 && SmsOk(PhoneOf(d), p)) a = NewAcc(d, p, "mobile", PhoneOf(d));
        if (a == null) { c.Send(1, 13, M("msg", "账号不存在"), "账号不存在"); return; }
        if (a.pw != p && !(t == 1 && SmsOk(a.phone, p))) { c.Send(1, 15, M("msg", "密码错误"), "密码错误"); return; }
        var u = Store.users[a.uid];
        if (Online.TryGetValue(u.uid, out var old) && old != c)
        {
            old.Send(4, 12, M("msg", "您的账号已在其他地方登录"), "您的账号已在其他地方登录");
            old.Table?.Leave(old, false, 0);
            old.Close();
        }
        c.Table?.Leave(c, false, 0);
        c.User = u; Online[u.uid] = c;
        c.Send(1, 10, M("uid", u.uid, "nick", u.nick));
        c.Send(4, 8, Profile(u));
    }

    Map Profile(User u)
    {
        var i9 = Cfg["item9001"];
        return M("coins", u.coins, "bean", u.bean, "battleCoins", u.battleCoins, "normalScore", u.normalScore, "battleScore", u.battleScore,
            "happyCredit", u.happyCredit, "vipPoints", u.vipPoints, "gold", u.gold, "score", u.score, "SNGType", 0, "SNGRoom", 0, "bonus", u.bonus,
            "avatar", u.avatar, "coolNum", u.uid.ToString(), "rank", Ranks(u), "silverCardEnd", u.silverCardEnd, "goldCardEnd", u.goldCardEnd,
            "vipExp", u.vipExp, "vipExpire", u.vipExpire, "lucky", u.lucky, "quickpayRem", u.quickpayRem, "guide", u.guide, "guide2", u.guide2,
            "item9001BaseCoins", J(i9, "baseCoins"), "item9001UseCoins", J(i9, "useCoins"), "item9002BaseCoins", J(Cfg, "item9002BaseCoins"),
            "item9001Count", J(i9, "count"), "mobile", u.mobile, "time", NowMs, "checkin", u.checkin, "todayWeek", Week(DateTime.Now),
            "salvage", u.salvage, "bag", u.bag.Where(b => b.Value > 0).Select(b => (object)M("item_id", b.Key, "num", b.Value)).ToList(),
            "mail", u.mails.Select(MailMap).ToList(), "achv", Tasks(u), "bestCard", new List<object> { u.bestScore < 0 ? 0 : Poker.Type(u.bestScore), Math.Max(0, u.bestScore), u.bestCards },
            "lastRoom", 0);
    }

    static object MailMap(Mail x) => M("uid", 0, "mid", x.mid, "status", x.status, "type", x.type, "title", x.title, "content", x.content,
        "grid_1", x.grid_1, "grid_2", x.grid_2, "grid_3", x.grid_3, "endTime", x.endTime, "fNick", x.fNick, "fid", x.fid);

    List<object> RankList(User me, Func<User, long> f, string key)
    {
        var top = Store.users.Values.OrderByDescending(f).ThenBy(x => x.uid).Take(10).ToList();
        var l = new List<object> { top.IndexOf(me) };
        l.AddRange(top.Select(x => (object)M("uid", x.uid.ToString(), "nick", x.nick, key, f(x))));
        return l;
    }

    Map Ranks(User u) => M("coins", RankList(u, x => x.coins, "coins"), "bean", RankList(u, x => x.bean, "beans"),
        "battle", RankList(u, x => x.battleScore, "battle"), "score", RankList(u, x => x.score, "score"),
        "activity", M("title", "赢牌榜", "data", RankList(u, x => x.wins, "value"), "rule", M("title", "赢牌榜规则", "content", "按累计赢牌局数排名，每局赢得底池即计一局。")));

    // ---- tasks (achv) ----
    long Progress(User u, string kind) => kind == "wins" ? u.wins : u.hands;
    int Level(User u, JsonNode t) => t["goals"].AsArray().Count(g => Progress(u, (string)t["kind"]) >= (long)g);

    Map TaskMap(User u, JsonNode t)
    {
        int aid = (int)t["aid"], max = t["goals"].AsArray().Count, st = u.claimed.GetValueOrDefault(aid);
        int next = Math.Min(st, max - 1);
        return M("aid", aid, "title", (string)t["title"] + new string('★', st), "text", string.Format((string)t["text"], (long)t["goals"][next]),
            "status", st, "level", Level(u, t), "max", max, "award", M("coins", (long)t["award"][next]));
    }

    List<object> Tasks(User u) => Cfg["tasks"].AsArray().Select(t => (object)TaskMap(u, t)).ToList();

    /// <summary>After a hand: tells the player of each task star newly reached (GAME ACHV).</summary>
    public void CheckTasks(User u, long handsBefore, long winsBefore)
    {
        var l = new List<object>();
        foreach (var t in Cfg["tasks"].AsArray())
        {
            long before = (string)t["kind"] == "wins" ? winsBefore : handsBefore;
            int lvBefore = t["goals"].AsArray().Count(g => before >= (long)g);
            int lv = Level(u, t);
            if (lv > lvBefore) l.Add(M("aid", (int)t["aid"], "level", lv));
        }
        if (l.Count > 0 && Online.TryGetValue(u.uid, out var c)) c.Send(5, 21, l);
    }

    void TaskReq(Conn c, Map m)
    {
        var u = c.User;
        int aid = (int)L(m, "aid"), act = (int)L(m, "do");
        if (act == 2) { c.Send(5, 59, Tasks(u)); return; }
        if (act != 0) return;
        var t = Cfg["tasks"].AsArray().FirstOrDefault(x => (int)x["aid"] == aid);
        if (t == null) return;
        int st = u.claimed.GetValueOrDefault(aid);
        if (st >= Level(u, t)) { c.Send(5, 59, new List<object>(), "任务未完成"); return; }
        Grant(u, "coins|" + (long)t["award"][st]);
        u.claimed[aid] = st + 1;
        c.Send(5, 59, new List<object> { TaskMap(u, t) });
    }
}
