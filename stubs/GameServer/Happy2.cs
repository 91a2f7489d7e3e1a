// Stand-in game server: the Happy2 prize draws (GAME 38-41 → 66-73). Tickets cost 10 bean each.
using System.Text.Json.Nodes;
using Map = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer;

class Period
{
    public int aid, winTicket;
    public string id, status = "OPENING";
    public JsonNode def;
    public List<(long uid, string nick)> tickets = new();
    public long start, end, drawAt, winner = -1;
    public bool claimed;
}

partial class Game
{
    internal readonly List<Period> periods = new();
    const long AwardMs = 10000;

    void Happy2Update()
    {
        var defs = Cfg["happy2"].AsArray();
        long now = NowMs;
        foreach (var p in periods.Where(p => p.status == "OPENING" && now >= p.end).ToList())
        {
            while (p.tickets.Count < (int)p.def["all"]) p.tickets.Add((0, "玩家" + Random.Shared.Next(1000, 9999)));
            p.status = "RAISED"; p.drawAt = p.end + AwardMs;
        }
        foreach (var p in periods.Where(p => p.status == "RAISED" && now >= p.drawAt))
        {
            p.winTicket = Random.Shared.Next(p.tickets.Count);
            p.winner = p.tickets[p.winTicket].uid;
            p.status = "DONE";
        }
        for (int i = 0; i < defs.Count; i++)
            if (!periods.Any(p => p.def == defs[i] && p.status != "DONE"))
            {
                int aid = periods.Count + 1;
                periods.Add(new Period { aid = aid, id = DateTime.Now.ToString("yyMMdd") + aid.ToString("000"), def = defs[i], start = now, end = now + 86400000 });
            }
    }

    Map Winner(Period p) => p.winner < 0 ? null : M("uuid", p.winner == 0 ? "0000" : p.winner.ToString(), "nick", p.tickets[p.winTicket].nick,
        "ticket_number", 10000001 + p.winTicket, "status", p.claimed ? 3 : 2);

    List<object> Happy2List(User u)
    {
        Happy2Update();
        var show = Cfg["happy2"].AsArray().Select(d => periods.Last(p => p.def == d && p.status != "DONE")).ToList();
        return show.Select(p => (object)M("id", p.id, "aid", p.aid, "status", p.status, "itemName", (string)p.def["name"], "itemImg", (string)p.def["img"],
            "current", p.tickets.Count, "all", (int)p.def["all"], "startTime", p.start, "endTime", p.end, "nowTime", NowMs, "awardTime", AwardMs,
            "winner", Winner(p))).Select(NoNull).ToList();
    }

    static object NoNull(object o) { var d = (Map)o; foreach (var k in d.Where(kv => kv.Value == null).Select(kv => kv.Key).ToList()) d.Remove(k); return d; }

    List<object> Happy2History(User u)
    {
        Happy2Update();
        return periods.Where(p => p.tickets.Any(t => t.uid == u.uid)).Select(p => (object)M("id", p.id, "aid", p.aid, "name", (string)p.def["name"],
            "img", (string)p.def["img"], "status", p.status, "ticket_number", Mine(p, u), "awards", M("action", (string)p.def["action"]), "winner", Winner(p))).Select(NoNull).ToList();
    }

    static List<object> Mine(Period p, User u) => p.tickets.Select((t, i) => (t, i)).Where(x => x.t.uid == u.uid).Select(x => (object)(10000001 + x.i)).ToList();

    void Happy2Buy(Conn c, Map m)
    {
        var u = c.User;
        Happy2Update();
        var p = periods.FirstOrDefault(x => x.aid == L(m, "a"));
        int n = (int)L(m, "c");
        if (p == null || p.status != "OPENING") { c.Send(5, 69, M(), "本期已结束"); return; }
        if (n <= 0 || n > (int)p.def["all"] - p.tickets.Count) { c.Send(5, 69, M(), "剩余份数不足"); return; }
        if (u.bean < n * 10) { c.Send(5, 69, M(), "欢乐豆不足"); return; }
        u.bean -= n * 10; Refresh(c, "bean");
        int first = p.tickets.Count;
        for (int i = 0; i < n; i++) p.tickets.Add((u.uid, u.nick));
        if (p.tickets.Count == (int)p.def["all"]) { p.status = "RAISED"; p.end = NowMs; p.drawAt = p.end + AwardMs; }
        c.Send(5, 68, M("id", p.id, "ticket_number", Enumerable.Range(first, n).Select(i => (object)(10000001 + i)).ToList(), "total_number", Mine(p, u).Count), "购买成功");
    }

    void Happy2Award(Conn c, Map m)
    {
        var u = c.User;
        Happy2Update();
        var p = periods.FirstOrDefault(x => x.aid == L(m, "a"));
        if (p == null || p.status != "DONE" || p.winner != u.uid || p.claimed) { c.Send(5, 73, M(), "无法领取该奖品"); return; }
        string action = (string)p.def["action"], phone = S(m, "d");
        if (action == "phone_card" && string.IsNullOrEmpty(phone)) { c.Send(5, 73, M(), "请填写手机号码"); return; }
        p.claimed = true;
        string msg = action == "phone_card" ? "话费将充值到" + phone : action == "prac_mono" ? "请扫码联系客服领取奖品" : "奖品已发送到您的邮箱";
        if (action == "mail_attachment") SendMail(u, new Mail { title = "夺宝奖品", content = "恭喜您获得" + (string)p.def["name"], grid_1 = (string)p.def["award"] });
        c.Send(5, 72, M("type", action, "qrcode", action == "prac_mono" ? "http://op.texas-games.example/images/prize_" + p.id + ".png" : ""), msg);
    }
}
