// Stand-in game server: the SYSTEM and GAME requests of the hall, mall, activities and leisure views.
using System.Text.Json.Nodes;
using Map = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer;

partial class Game
{
    void SystemReq(Conn c, int t, Map m)
    {
        var u = c.User;
        switch (t)
        {
            case 1: c.Table?.Leave(c, false, 0); break;
            case 3: c.Send(4, 8, Profile(u)); break;
            case 4: // CHANGE_AVATAR
                string a = S(m, "a") ?? "";
                if (a.StartsWith("v") && u.vipExpire < NowS) c.Send(4, 15, M("msg", "VIP专属头像"), "VIP专属头像");
                else { u.avatar = a; Dirty(); c.Send(4, 14, M("avatar", a)); }
                break;
            case 5: // CHANGE_NICK
                string n = (S(m, "n") ?? "").Trim();
                if (n.Length == 0 || n.Length > 12) c.Send(4, 17, M("msg", "昵称需为1-12个字"), "昵称需为1-12个字");
                else { u.nick = n; Dirty(); c.Send(4, 16, M("nick", n)); }
                break;
            case 0: case 6: Enter(c, m); break;
            case 7: c.Send(4, 22, M("list", M("room6", RoomList(6), "room9", RoomList(9)))); break;
            case 8: c.Send(4, 24, M("list", Cfg["rooms"].AsArray().Where(r => (string)r["kind"] == "happy").Select(HappyInfo).ToList())); break;
            case 9: c.Send(4, 26, M("list", Cfg["rooms"].AsArray().Where(r => (string)r["kind"] == "sng").Select(SngInfo).ToList())); break;
            case 10: c.Send(4, 29, M("type", L(m, "x"), "room", 0)); break;
            case 11: c.Send(4, 31, M()); break;
            case 14: c.Send(4, 38, Ranks(u)); break;
            case 15: UseItem(c, m); break;
            case 16: MailReq(c, m); break;
            case 17: Exchange(c, m); break;
            case 18: CheckIn(c); break;
            case 19: Lottery(c, (int)L(m, "action")); break;
            case 20: // SALVAGE
                string today = DateTime.Now.ToString("yyyyMMdd");
                if (u.coins > 1000 || u.salvage == today) return;
                u.salvage = today;
                u.coins += J(Cfg, u.vipExp > 0 ? "vipSalvage" : "salvage");
                Refresh(c, "coins", "salvage");
                break;
            case 22: case 58: // SET_GUIDE (TipsScene sends 58)
                if (u.guide != 0) return;
                u.guide = 1;
                GuideAward(c, "guideAward", 58);
                break;
            case 23:
                if (u.guide2 != 0) return;
                u.guide2 = 1;
                GuideAward(c, "guide2Award", 59);
                break;
        }
    }

    void GuideAward(Conn c, string key, int code)
    {
        var l = Cfg[key].AsArray().Select(x => (string)x).ToList();
        foreach (var x in l) Grant(c.User, x);
        Refresh(c, "guide", "guide2");
        c.Send(4, code, M("award", l));
    }

    void GameReq(Conn c, int t, Map m)
    {
        var u = c.User;
        switch (t)
        {
            case 19: // BROADCAST by horn (item 9001)
                string text = S(m, "m") ?? "";
                long cost = J(Cfg["item9001"], "useCoins");
                if (text.Length == 0 || text.Length > J(Cfg["item9001"], "count")) { c.Send(5, 32, M(), "内容长度不对"); return; }
                if (u.coins < cost) { c.Send(5, 32, M(), "金币不足"); return; }
                u.coins -= cost; Refresh(c, "coins");
                c.Send(5, 31, M(), text);
                foreach (var o in Online.Values.ToList()) o.Send(4, 56, M("nick", u.nick, "uid", u.uid, "content", text), u.nick + "：" + text);
                break;
            case 28: Gift(c, m); break;
            case 33: TaskReq(c, m); break;
            case 34: c.Table?.Slot(c); break;
            case 38: c.Send(5, 66, Happy2List(u)); break;
            case 39: Happy2Buy(c, m); break;
            case 40: c.Send(5, 70, Happy2History(u)); break;
            case 41: Happy2Award(c, m); break;
            case 32: // CHANGE_ROOM
                var old = c.Table;
                long x = L(m, "x");
                if (old != null) { if (x == 0) x = old.Type; old.Leave(c, true, 0); }
                if (x == 0) x = QuickType(u);
                Join(c, x, 1, 9, old);
                break;
            default: c.Table?.Request(c, t, m); break;
        }
    }

    // ---- rooms ----
    List<object> RoomList(int seats) => Cfg["rooms"].AsArray().Where(r => r["kind"] == null).Select(r => (object)M("type", (int)r["type"],
        "count", Tables.Where(x => x.Type == (int)r["type"] && x.MaxSeats == seats).Sum(x => x.Count),
        "bet", (long)r["max"], "min", (long)r["min"], "limit", (long)r["bb"], "roomName", (string)r["name"])).ToList();

    static DateTime WindowStart => DateTime.Now.Date.AddHours(DateTime.Now.Hour / 2 * 2);

    object HappyInfo(JsonNode r) => M("cost", (long)r["cost"], "chips", (long)r["chips"], "jackPoint", Jackpot.GetValueOrDefault((int)r["type"], 100000),
        "next", WindowStart.AddHours(2).ToString("MM-dd HH:mm"), "time", (long)(DateTime.Now - WindowStart).TotalMilliseconds, "last", 7200,
        "bet", (long)r["bb"], "nums", Tables.Where(x => x.Type == (int)r["type"]).Sum(x => x.Count));

    object SngInfo(JsonNode r) => M("time", (long)(DateTime.Now - WindowStart).TotalMilliseconds, "last", 2, "queueCurrent", 0, "queueMax", (int)r["seats"],
        "cost", (long)r["cost"], "chips", (long)r["chips"], "bonus1", M("battle", J(r["bonus1"], "battle"), "coins", J(r["bonus1"], "coins")),
        "bonus2", M("battle", J(r["bonus2"], "battle"), "coins", J(r["bonus2"], "coins")), "nums", Tables.Where(x => x.Type == (int)r["type"]).Sum(x => x.Count),
        "next", WindowStart.AddHours(2).ToString("MM-dd HH:mm"));

    public readonly Dictionary<int, long> Jackpot = new();

    int QuickType(User u)
    {
        var r = Cfg["rooms"].AsArray().Where(x => x["kind"] == null && u.coins >= (long)x["min"]).LastOrDefault();
        return r == null ? 201 : (int)r["type"];
    }

    void Enter(Conn c, Map m)
    {
        var u = c.User;
        long r = L(m, "r"), x = L(m, "x");
        int ratio = m.ContainsKey("b") ? (int)L(m, "b") : 1, seats = m.ContainsKey("n") ? (int)L(m, "n") : 9;
        if (r > 0 && x == 0)
        {
            var tb = Tables.FirstOrDefault(q => q.Id == r);
            if (tb == null) { c.Send(4, 3, M("msg", "房间不存在"), "房间不存在"); return; }
            if (c.Table == tb) { tb.Resend(c); return; }
            x = tb.Type;
        }
        if (x == 0) x = QuickType(u);
        var def = Room(x);
        if (def == null) { c.Send(4, 3, M("msg", "房间不存在"), "房间不存在"); return; }
        c.Table?.Leave(c, true, 0);
        if (def["kind"] == null)
        {
            if (u.coins < (long)def["min"]) { c.Send(4, 3, M("msg", "金币不足，无法进入该房间"), "金币不足"); return; }
        }
        else if (ratio == 0)
        {
            int ticket = u.bag.Keys.FirstOrDefault(id => u.bag[id] > 0 && ItemDef(id)?["params"]?.AsObject().Any(p => p.Value.GetValueKind() == System.Text.Json.JsonValueKind.Number && (long)p.Value == x) == true);
            if (ticket == 0) { c.Send(4, 3, M("msg", "没有门票"), "没有门票"); return; }
            u.bag[ticket]--;
            c.Send(4, 44, new List<object> { M("change", -1, "item_id", ticket, "num", u.bag[ticket]) });
            ratio = 1;
        }
        else
        {
            long cost = (long)def["cost"] * ratio;
            if (u.coins < cost) { c.Send(4, 3, M("msg", "金币不足，无法报名"), "金币不足"); return; }
            u.coins -= cost; Refresh(c, "coins");
        }
        Join(c, x, ratio, seats, null);
    }

    void Join(Conn c, long type, int ratio, int seats, Table exclude)
    {
        var def = Room(type);
        var tb = Tables.FirstOrDefault(q => q != exclude && q.Type == type && q.MaxSeats == seats && q.Free && def["kind"] == null);
        if (tb == null) { tb = new Table(this, NextTableId++, def, seats); Tables.Add(tb); }
        tb.Join(c, ratio);
    }

    // ---- items, bag, gifts ----
    JsonNode Items => JsonNode.Parse(File.ReadAllText(Path.Combine(Sv.FilesDir, "config", "items.json")));
    JsonNode ItemDef(int id) => Items.AsArray().FirstOrDefault(i => (int)i["item_id"] == id);

    void UseItem(Conn c, Map m)
    {
        var u = c.User;
        int id = (int)L(m, "item_id"), num = Math.Max(1, (int)L(m, "num")), have = u.bag.GetValueOrDefault(id);
        if (have < num) { c.Send(4, 40, new List<object>(), "道具数量不足"); return; }
        if (L(m, "type") == 2) { u.bag[id] = have - num; Dirty(); c.Send(4, 44, new List<object> { M("change", -num, "item_id", id, "num", have - num) }); return; }
        var use = (string)ItemDef(id)?["use"];
        if (use == null) { c.Send(4, 40, new List<object>(), "该道具不能直接使用"); return; }
        u.bag[id] = have - 1;
        c.Send(4, 41, new List<object> { M("change", -1, "item_id", id, "num", have - 1) }, "使用成功");
        Grant(u, use);
    }

    void Gift(Conn c, Map m)
    {
        var u = c.User;
        long amount = L(m, "amount"), cost = amount * 10000; // units of 10,000 coins; item9002BaseCoins stays with the giver
        long.TryParse(S(m, "uid"), out long to);
        if (!Store.users.TryGetValue(to, out var target) || to == u.uid) { c.Send(5, 50, M(), "玩家不存在"); return; }
        if (amount <= 0 || u.coins < J(Cfg, "item9002BaseCoins") + cost) { c.Send(5, 50, M(), "金币不足"); return; }
        u.coins -= cost; Refresh(c, "coins");
        SendMail(target, new Mail { title = "好友赠送", content = u.nick + "赠送给您" + amount * 10000 + "金币", grid_1 = "coins|" + amount * 10000, fNick = u.nick, fid = u.uid, type = 1 });
        c.Send(5, 49, M(), "赠送成功");
    }

    // ---- mail: SYSTEM 16 {action: 46 read | 47 delete | 48 take attachment, mid or mids} ----
    public void SendMail(User u, Mail x)
    {
        x.mid = ++u.mailSeq;
        if (x.endTime == "") x.endTime = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd");
        u.mails.Add(x); Dirty();
        if (Online.TryGetValue(u.uid, out var c)) c.Send(4, 49, M("mail", new List<object> { MailMap(x) }));
    }

    void MailReq(Conn c, Map m)
    {
        var u = c.User;
        int action = (int)L(m, "action");
        var ids = m.GetValueOrDefault("mids") is List<object> l ? l.Select(Convert.ToInt32).ToList()
            : m.ContainsKey("mid") ? new List<int> { (int)L(m, "mid") }
            : u.mails.Where(x => x.status != 0 && x.grid_1 + x.grid_2 + x.grid_3 == "").Select(x => x.mid).ToList();
        var hit = u.mails.Where(x => ids.Contains(x.mid)).ToList();
        foreach (var x in hit)
        {
            if (action == 46) x.status = 1;
            else if (action == 47) u.mails.Remove(x);
            else if (action == 48)
            {
                foreach (var g in new[] { x.grid_1, x.grid_2, x.grid_3 }) Grant(u, g);
                x.grid_1 = x.grid_2 = x.grid_3 = ""; x.status = 1;
            }
        }
        Dirty();
        c.Send(4, action, M("mids", hit.Select(x => x.mid).ToList()));
    }

    // ---- bonus-point exchange: SYSTEM 17 {id} against BonusConfig.json goods {id, name, bonus (cost), award} ----
    void Exchange(Conn c, Map m)
    {
        var u = c.User;
        var g = JsonNode.Parse(File.ReadAllText(Path.Combine(Sv.FilesDir, "config", "BonusConfig.json"))).AsArray().FirstOrDefault(x => (long)x["id"] == L(m, "id"));
        if (g == null) { c.Send(4, 51, M(), "商品不存在"); return; }
        long cost = (long)g["bonus"];
        if (u.bonus < cost) { c.Send(4, 51, M(), "常客点数不足"); return; }
        u.bonus -= cost;
        Grant(u, (string)g["award"]);
        c.Send(4, 50, M("bonus", u.bonus), "成功兑换" + (string)g["name"]);
        Dirty();
    }

    // ---- daily check-in: SYSTEM 18; awards from CheckInConfig.json ----
    void CheckIn(Conn c)
    {
        var u = c.User;
        int week = Week(DateTime.Now), day = (int)DateTime.Now.DayOfWeek;
        var p = u.checkin.Split(':');
        var days = p.Length == 2 && int.Parse(p[0]) == week ? p[1].Split('|', StringSplitOptions.RemoveEmptyEntries).ToList() : new List<string>();
        if (days.Contains(day.ToString())) return;
        days.Add(day.ToString());
        u.checkin = week + ":" + string.Join("|", days);
        u.checkins++;
        var cfg = JsonNode.Parse(File.ReadAllText(Path.Combine(Sv.FilesDir, "config", "CheckInConfig.json")));
        var awards = new List<JsonNode> { cfg["weekly"].AsArray().FirstOrDefault(w => (int)w["week"] == day)?["awards"] };
        awards.Add(cfg["totalDays"].AsArray().FirstOrDefault(w => (int)w["days"] == days.Count)?["awards"]);
        foreach (var a in awards.Where(a => a != null)) foreach (var kv in a.AsObject()) Grant(u, kv.Key + "|" + (long)kv.Value);
        Refresh(c, "checkin");
    }

    // ---- lottery: SYSTEM 19 {action 52 start (ticket 2001) | 53 next card | 54 settle} ----
    readonly Dictionary<long, (List<int> deck, List<int> cards)> lotto = new();

    string LottoAward(List<int> cards, out int type)
    {
        type = Poker.Type(Poker.Best(cards).score);
        return (string)Cfg["lottery"][type.ToString()] ?? "";
    }

    void Lottery(Conn c, int action)
    {
        var u = c.User;
        if (action == 52)
        {
            if (lotto.ContainsKey(u.uid)) Lottery(c, 54);
            if (u.bag.GetValueOrDefault(2001) <= 0) { c.Send(4, 52, M(), "没有抽奖券"); return; }
            u.bag[2001]--;
            c.Send(4, 44, new List<object> { M("change", -1, "item_id", 2001, "num", u.bag[2001]) });
            var deck = Poker.Deck();
            var cards = deck.Take(5).ToList(); deck.RemoveRange(0, 5);
            lotto[u.uid] = (deck, cards);
            var award0 = LottoAward(cards, out int ty0);
            c.Send(4, 52, M("cards", cards, "res", ty0, "award", award0));
        }
        else if (action == 53 && lotto.TryGetValue(u.uid, out var l) && l.cards.Count < 7)
        {
            var costs = JsonNode.Parse(File.ReadAllText(Path.Combine(Sv.FilesDir, "config", "LotteryConfig.json")))["nextCardCost"].AsArray();
            long cost = (long)costs[l.cards.Count - 5];
            if (u.coins < cost) { c.Send(4, 53, M(), "金币不足"); return; }
            u.coins -= cost; Refresh(c, "coins");
            int card = l.deck[0]; l.deck.RemoveAt(0); l.cards.Add(card);
            var award = LottoAward(l.cards, out int ty);
            c.Send(4, 53, M("cards", new List<object> { card }, "res", ty, "award", award));
            if (l.cards.Count == 7) Lottery(c, 54);
        }
        else if (action == 53) c.Send(4, 53, M(), "请先开始抽奖");
        else if (action == 54 && lotto.Remove(u.uid, out var e))
        {
            var award = LottoAward(e.cards, out int ty);
            Grant(u, award);
            c.Send(4, 54, M("res", ty, "award", award));
        }
    }
}
