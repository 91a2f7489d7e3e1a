// Stand-in game server: the answers to the game's HTTP requests, chosen by URL path (any host).
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Form = System.Collections.Generic.Dictionary<string, string>;

namespace GameServer;

class HttpApi
{
    readonly Server sv;
    Game g => sv.Game;
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
    static readonly JsonSerializerOptions Jo = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public HttpApi(Server s) { sv = s; }

    static Form Parse(string s)
    {
        var f = new Form();
        foreach (var kv in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = kv.IndexOf('=');
            string k = i < 0 ? kv : kv[..i], v = i < 0 ? "" : kv[(i + 1)..];
            f[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
        }
        return f;
    }

    static (int, string, byte[]) Json(object o) => (200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(o, Jo));
    static (int, string, byte[]) NotFound => (404, "text/plain", "not found"u8.ToArray());
    static object R(int code, string msg, object data = null) => data == null ? new { code, msg } : new { code, msg, data };

    public (int, string, byte[]) Handle(string method, Uri uri, string body)
    {
        string path = uri.AbsolutePath, last = path[(path.LastIndexOf('/') + 1)..];
        var f = Parse(uri.Query.TrimStart('?'));
        foreach (var kv in Parse(body)) f[kv.Key] = kv.Value;
        string files = sv.FilesDir;
        if (path.EndsWith("/login/serverStatus"))
            return Json(R(0, "", new { socket = new { host = "127.0.0.1", port = sv.SocksPort } }));
        if (path.Trim('/') == "" && f.ContainsKey("version"))
            return Json(new { updateFlag = sv.Update, updateModel = 0, cancelModel = 0 });
        int v1 = path.IndexOf("/texas/v1/");
        if (v1 >= 0) return HotUpdate(path[(v1 + 10)..]);
        if (path.Contains("/login/gameconfig/")) return File(Path.Combine(files, "config", "gameconfig.json"));
        if (path.Contains("/config/")) return File(Path.Combine(files, "config", last));
        if (Regex.IsMatch(last, @"\.(png|jpe?g)$", RegexOptions.IgnoreCase)) return (200, "image/png", Png);
        if (last == "logcat.php") return Json(R(0, ""));
        lock (g)
        {
            if (last == "api.php") return Json(OpApi(f));
            if (last == "pay")
            {
                long.TryParse(f.GetValueOrDefault("coolNum"), out long uid);
                string point = f.GetValueOrDefault("chargingPoint", "");
                return Json(new { paid = sv.Billing != null && sv.Billing(uid, point) && g.Charge(uid, point) });
            }
            var res = Account(last, f);
            return res == null ? NotFound : Json(res);
        }
    }

    static (int, string, byte[]) File(string p) =>
        System.IO.File.Exists(p) ? (200, p.EndsWith(".json") ? "application/json; charset=utf-8" : "application/octet-stream", System.IO.File.ReadAllBytes(p)) : NotFound;

    /// <summary>Hot update: version.manifest, project.manifest (md5 of each file under update/) and the files.</summary>
    (int, string, byte[]) HotUpdate(string rel)
    {
        string dir = Path.Combine(sv.FilesDir, "update"), ver = (string)g.Cfg["updateVersion"];
        if (rel == "version.manifest") return Json(new { version = ver });
        if (rel == "project.manifest")
        {
            var assets = new Dictionary<string, object>();
            foreach (var p in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Order())
                assets[Path.GetRelativePath(dir, p).Replace('\\', '/')] = new { md5 = Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(System.IO.File.ReadAllBytes(p))) };
            return Json(new { version = ver, assets });
        }
        var full = Path.GetFullPath(Path.Combine(dir, rel));
        return full.StartsWith(Path.GetFullPath(dir)) ? File(full) : NotFound;
    }

    static string Pw() => Random.Shared.Next(100000, 1000000).ToString();

    object Account(string api, Form f)
    {
        var s = g.Store;
        string Get(string k) => f.GetValueOrDefault(k, "");
        switch (api)
        {
            case "forgot":
                string phone = Get("m");
                if (!Regex.IsMatch(phone, @"^1[3-9]\d{9}$")) return R(1, "手机号码错误");
                s.sms[phone] = Random.Shared.Next(1000, 10000).ToString();
                g.Dirty();
                Server.Log($"SMS to {phone}: 验证码 {s.sms[phone]}");
                return R(0, "验证码已发送");
            case "reg":
                string a = Get("a");
                if (Get("t") != "mobile")
                {
                    if (a == "") return R(1, "参数错误");
                    var acc = s.acc.GetValueOrDefault(a) ?? g.NewAcc(a, Pw(), "device");
                    return R(0, "", new { password = acc.pw });
                }
                string ph = g.PhoneOf(a);
                if (ph == null || s.sms[ph] != Get("s")) return R(2, "验证码错误");
                if (s.acc.ContainsKey(a)) return R(1, "该手机号已注册");
                if (!Regex.IsMatch(Get("p"), @"^\d{6}$")) return R(3, "密码需6位数字");
                g.NewAcc(a, Get("p"), "mobile", ph);
                return R(0, "注册成功");
            case "regUser":
            case "bindUser":
                string na = Get("na"), p2 = g.PhoneOf(na);
                if (p2 == null || s.sms[p2] != Get("s")) return R(2, "验证码错误");
                var have = s.acc.GetValueOrDefault(na);
                if (api == "regUser")
                    return R(0, "", new { account = na, password = (have ?? g.NewAcc(na, Pw(), "mobile", p2)).pw });
                var old = s.acc.GetValueOrDefault(Get("oa"));
                if (old == null || old.pw != Get("op")) return R(3, "账号验证失败");
                if (have != null && have.uid != old.uid) return R(1, "该手机号已绑定其他账号");
                var bound = have ?? g.NewAcc(na, f.TryGetValue("np", out var np) && np != "" ? np : Pw(), "mobile", p2, old.uid);
                var u = s.users[old.uid];
                u.mobile = p2;
                if (g.Online.TryGetValue(u.uid, out var c)) { c.Send(4, 36, Game.M("mobile", p2), "绑定成功"); g.Refresh(c, "mobile"); }
                return R(0, "绑定成功", new { account = na, password = bound.pw });
            case "changePass":
                string m = Get("m");
                if (!s.sms.TryGetValue(m, out var code) || code != Get("s")) return R(2, "验证码错误");
                if (!s.acc.TryGetValue(Get("a"), out var ma) || Game.MobileAccount(m) != Get("a")) return R(1, "该手机号未注册");
                if (!Regex.IsMatch(Get("p"), @"^\d{6}$")) return R(3, "密码需6位数字");
                ma.pw = Get("p"); g.Dirty();
                return R(0, "修改密码成功");
        }
        return null;
    }

    /// <summary>The operations API: activity tiers from PartyConfig.json entries' "tiers", the charge list.</summary>
    object OpApi(Form f)
    {
        var sorted = f.Where(kv => kv.Key != "sign").OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Key + "=" + kv.Value);
        if (Game.Md5("<OP_API_SECRET>" + string.Join("&", sorted)) != f.GetValueOrDefault("sign", "").ToUpperInvariant())
            return new { code = -1, ret = -1, msg = "签名错误" };
        long.TryParse(f.GetValueOrDefault("uuid"), out long uid);
        var u = g.Store.users.GetValueOrDefault(uid);
        if (u == null) return new { code = 1, ret = 1, msg = "用户不存在" };
        if (f["m"] == "getUserInfo")
        {
            int page = Math.Max(1, int.Parse(f.GetValueOrDefault("page", "1")));
            return new { ret = 0, msg = "", data = u.charges.Skip(page * 10 - 10).Take(10), page = new { current = page, total = Math.Max(1, (u.charges.Count + 9) / 10) } };
        }
        var events = JsonNode.Parse(System.IO.File.ReadAllText(Path.Combine(sv.FilesDir, "config", "PartyConfig.json"))).AsArray()
            .Where(e => e["tiers"] != null).ToDictionary(e => (string)e["event"]["params"]["type"], e => e["tiers"].AsArray());
        string Status(string type)
        {
            var cl = u.opClaimed.GetValueOrDefault(type) ?? new int[events[type].Count];
            return string.Join("|", events[type].Select((t, i) => cl[i] == 1 ? "1" : u.hands >= (long)t["need"] ? "2" : "0"));
        }
        if (f["m"] == "getTexasEventDetail")
            return new { code = 0, data = events.Keys.ToDictionary(k => k, k => new { value = u.hands, status = Status(k) }) };
        string type = f.GetValueOrDefault("type", "");
        if (f["m"] != "texasRecieveAward" || !events.ContainsKey(type)) return new { code = 1, msg = "参数错误" };
        int order = int.Parse(f.GetValueOrDefault("order", "0"));
        var st = Status(type).Split('|');
        if (order < 0 || order >= st.Length || st[order] != "2") return new { code = 2, msg = "不能领取", type, status = Status(type) };
        var claimed = u.opClaimed.GetValueOrDefault(type) ?? new int[st.Length];
        claimed[order] = 1; u.opClaimed[type] = claimed;
        g.Grant(u, (string)events[type][order]["award"]);
        return new { code = 0, msg = "领取成功", type, status = Status(type) };
    }
}
