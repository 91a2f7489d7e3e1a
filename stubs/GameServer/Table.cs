// Stand-in game server: a table that deals Texas Hold'em with robots that check or call.
using System.Text.Json.Nodes;
using Map = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer;

class Seat
{
    public int sit, status, idle, stage;
    public long uid, vipExp, vipExpire, stack, bet, total, ratio = 1, rebuy;
    public string nick, avatar = "a-0";
    public Conn conn;
    public List<int> cards;
    public bool folded, allIn, acted, afk, ready, online;
    public DateTime since = DateTime.Now;
    public bool Robot => conn == null;
}

class Table
{
    readonly Game g;
    public readonly int Id, Type, MaxSeats;
    readonly JsonNode def;
    readonly string kind;
    internal readonly Seat[] seats = new Seat[9];
    List<Seat> hand = new();
    List<int> deck = new(), board = new();
    bool run;
    int button = -1, turn = -1, street, sngPlace;
    long bb, maxBet, minRaise, count;
    string date = DateTime.Now.ToString("yyyyMMdd");
    DateTime turnAt, dueAt;
    Action due;
    int TurnMs => (int)(g.Sv.TurnSeconds * 1000);

    bool Happy => kind == "happy";
    bool Sng => kind == "sng";
    public int Count => seats.Count(s => s != null);
    public bool Free => Count < MaxSeats;
    IEnumerable<Seat> Humans => seats.Where(s => s != null && !s.Robot);
    static Map M(params object[] kv) => Game.M(kv);

    public Table(Game game, int id, JsonNode d, int maxSeats)
    {
        g = game; Id = id; def = d; Type = (int)d["type"]; kind = (string)d["kind"] ?? "";
        MaxSeats = Sng ? (int)d["seats"] : maxSeats;
        bb = (long)d["bb"];
        var names = g.Cfg["robots"].AsArray().Select(x => (string)x).OrderBy(_ => Random.Shared.Next()).ToList();
        for (int i = 0; i < (Sng ? MaxSeats - 1 : 2); i++)
            AddRobot(new Seat { sit = Sng ? i + 1 : 2 + 2 * i, uid = 900000 + id * 10 + i, nick = names[i], avatar = "a-" + (i + 1) }, false);
    }

    long RobotBuyIn => kind == "" ? (long)def["max"] / 2 : (long)def["chips"];

    void AddRobot(Seat s, bool tell)
    {
        s.stack = RobotBuyIn; s.status = run ? 1 : 2; s.folded = true;
        seats[s.sit] = s;
        if (tell) All(4, 2, EnterMsg(s));
    }

    void All(int cmd, int code, object data, string msg = "") { foreach (var h in Humans.ToList()) h.conn.Send(cmd, code, data, msg); }

    Map EnterMsg(Seat s) => M("sit", s.sit, "room", Id, "uid", s.uid, "limit", Type, "status", s.status, "coins", s.stack,
        "userInfo", M("nick", s.nick, "avatar", s.avatar, "vipExp", s.vipExp, "vipExpire", s.vipExpire));

    Seat Of(Conn c) => seats.FirstOrDefault(s => s != null && s.conn == c);

    void At(double sec, Action a) { due = a; dueAt = DateTime.Now.AddSeconds(sec); }

    public void Tick()
    {
        if (due != null && DateTime.Now >= dueAt) { var a = due; due = null; a(); }
        foreach (var h in Humans.Where(h => h.online && h.stage < g.Cfg["online"].AsArray().Count && Minutes(h) >= (int)g.Cfg["online"][h.stage][0]).ToList()) Online(h);
    }

    public void Join(Conn c, int ratio)
    {
        var u = c.User;
        int sit = Enumerable.Range(0, MaxSeats).First(i => seats[i] == null);
        var s = new Seat { sit = sit, uid = u.uid, nick = u.nick, avatar = u.avatar, vipExp = u.vipExp, vipExpire = u.vipExpire, conn = c, status = 9, ratio = ratio, folded = true };
        if (kind != "") { s.stack = (long)def["chips"]; s.status = run ? 1 : 2; }
        seats[sit] = s;
        c.Table = this;
        All(4, 2, EnterMsg(s));
        c.Send(5, 0, Init(s));
        MaybeStart();
    }

    public void Resend(Conn c) { var s = Of(c); c.Send(4, 2, EnterMsg(s)); c.Send(5, 0, Init(s)); }

    // half the wallet, within the room's limits, so something is left for tips and top-ups
    long BuyIn(User u) => Math.Min(u.coins, Math.Max((long)def["min"], Math.Min((long)def["max"], u.coins / 2)));

    Map Init(Seat me)
    {
        var users = new Map();
        var players = new object[9];
        var status = new int[9];
        foreach (var s in seats.Where(s => s != null))
        {
            users["uid" + s.uid] = M("nick", s.nick, "avatar", s.avatar, "vipExpire", s.vipExpire, "vipExp", s.vipExp, "gameCoins", s.stack, "sit", s.sit);
            var p = M("uid", s.uid, "coins", s.stack);
            if (s == me && run && s.cards != null && !s.folded) p["cards"] = s.cards;
            players[s.sit] = p;
            status[s.sit] = s.status;
        }
        var d = M("typeName", kind == "" ? "normal" : kind, "roomName", (string)def["name"], "button", Math.Max(0, button), "minStart", MaxSeats,
            "enterCoins", kind == "" ? BuyIn(me.conn.User) : (long)def["chips"], "enterCoinsMin", kind == "" ? (long)def["min"] : 0L,
            "cost", kind == "" ? 0L : (long)def["cost"], "timeLast", Happy ? 7200000 - (long)(DateTime.Now - DateTime.Now.Date.AddHours(DateTime.Now.Hour / 2 * 2)).TotalMilliseconds : 0,
            "run", run ? 1 : 0, "limit", bb, "type", Type, "roomID", Id, "date", date, "count", count, "jackPoint", g.Jackpot.GetValueOrDefault(Type, 100000),
            "users", users, "players", players, "status", status, "pots", Bets(), "card", board.Count, "cards", board);
        if (run && turn >= 0) { d["nextTimeCountSit"] = turn; d["timeAll"] = TurnMs; d["time"] = (long)(DateTime.Now - turnAt).TotalMilliseconds; }
        return d;
    }

    long[] Bets() { var a = new long[9]; foreach (var s in hand) if (seats[s.sit] == s) a[s.sit] = s.bet; return a; }
    long[] PotMoney() { var a = new long[9]; foreach (var s in hand) a[s.sit] += s.total - s.bet; return a; }

    /// <summary>GAME requests made at the table.</summary>
    public void Request(Conn c, int t, Map m)
    {
        var s = Of(c);
        if (s == null) return;
        switch (t)
        {
            case 4: case 5: case 6: case 7: case 8:
                if (!run || turn != s.sit || s.folded) { Server.Log($"table {Id}: {s.uid} acts out of turn"); return; }
                s.idle = 0;
                Act(s, t, Game.L(m, "c"));
                break;
            case 9: Sit(s, Game.L(m, "c")); break;
            case 11:
                if (s.cards != null && !run) All(5, 60, M("sit", s.sit, "cards", s.cards));
                break;
            case 12:
                s.ready = true;
                if (!run && due == NextHand && hand.Where(h => !h.Robot && seats[h.sit] == h).All(h => h.ready)) At(1, NextHand);
                break;
            case 30: s.afk = true; All(5, 53, M("uid", s.uid)); if (run && turn == s.sit) At(1, () => Auto(s)); break;
            case 31: s.afk = false; s.idle = 0; All(5, 55, M("uid", s.uid)); break;
            case 35:
                var e = m.GetValueOrDefault("e") as Map;
                long type = e == null ? 0 : Game.L(e, "type"), index = e == null ? 0 : Game.L(e, "index");
                // the dealer's tip costs a big blind, some greetings 500 or 1000, paid from the wallet
                long cost = type == 0 ? bb : type == 1 && index is 2 or 4 ? 1000 : type == 1 && index is 3 or 5 ? 500 : 0;
                if (cost > c.User.coins) return;
                if (cost > 0) { c.User.coins -= cost; g.Refresh(c, "coins"); }
                All(5, 63, M("uid", s.uid, "emtion", M("type", type, "index", index)));
                break;
            case 37: Online(s); break;
        }
    }

    void Sit(Seat s, long want)
    {
        var u = s.conn.User;
        if (kind != "" || (run && hand.Contains(s) && !s.folded)) return;
        // asked for while the showdown is still being shown: the chips come before the next hand
        if (due == NextHand) { s.rebuy = want; return; }
        s.rebuy = 0;
        if (want <= 0) want = BuyIn(u);
        long add = Math.Min(want - s.stack, u.coins);
        if (add <= 0 || s.stack + add < (long)def["min"]) { Server.Log($"table {Id}: sit refused for {s.uid} ({want})"); return; }
        u.coins -= add; s.stack += add;
        s.status = run ? 1 : 2;
        All(4, 2, EnterMsg(s));
        g.Refresh(s.conn, "coins");
        MaybeStart();
    }

    bool CanStart => seats.Count(s => s != null && s.stack > 0 && s.status != 9) >= 2 && Humans.Any(h => h.stack > 0 && !h.conn.Closed);

    void MaybeStart() { if (!run && due == null && CanStart) At(2, StartHand); }

    Seat NextIn(IEnumerable<Seat> list, int sit)
    {
        var l = list.OrderBy(s => s.sit).ToList();
        return l.FirstOrDefault(s => s.sit > sit) ?? l.FirstOrDefault();
    }

    void StartHand()
    {
        if (run || !CanStart) return;
        run = true; count++; street = 0; date = DateTime.Now.ToString("yyyyMMdd");
        if (Sng) bb = (long)g.Cfg["sngBlinds"].AsArray()[Math.Min((int)(count - 1) / 3, g.Cfg["sngBlinds"].AsArray().Count - 1)];
        deck = Poker.Deck(); board = new();
        hand = seats.Where(s => s != null && s.stack > 0 && s.status != 9).OrderBy(s => s.sit).ToList();
        foreach (var s in seats.Where(s => s != null))
        {
            s.bet = s.total = 0; s.allIn = s.acted = s.ready = false; s.folded = !hand.Contains(s); s.cards = null;
            if (s.folded) s.status = s.stack > 0 ? 1 : 9;
        }
        foreach (var s in hand) { s.cards = new List<int> { deck[0], deck[1] }; deck.RemoveRange(0, 2); s.status = 2; }
        button = NextIn(hand, button).sit;
        var sb = hand.Count == 2 ? seats[button] : NextIn(hand, button);
        var big = NextIn(hand, sb.sit);
        Put(sb, Math.Min(bb / 2, sb.stack)); Put(big, Math.Min(bb, big.stack));
        maxBet = bb; minRaise = bb;
        var coins = new long[9]; var st = new int[9];
        foreach (var s in seats.Where(s => s != null)) { coins[s.sit] = s.stack; st[s.sit] = hand.Contains(s) ? (s.allIn ? 8 : 2) : 0; }
        foreach (var h in Humans.ToList())
        {
            bool inHand = hand.Contains(h);
            h.conn.Send(5, 2, M("date", date, "count", count, "coins", coins, "bet", bb, "cardType", inHand ? Poker.Type(Poker.Best(h.cards).score) : 0,
                "pots", Bets(), "button", button, "players", st, "cards", inHand ? h.cards : new List<int>()));
        }
        Server.Log($"table {Id}: hand {count} button {button} blinds {bb / 2}/{bb} seats {string.Join(",", hand.Select(s => s.sit + ":" + s.stack))}");
        Advance(big);
    }

    void Put(Seat s, long a) { s.stack -= a; s.bet += a; s.total += a; if (s.stack == 0) { s.allIn = true; s.status = 8; } }

    void Prompt(Seat s)
    {
        turn = s.sit; turnAt = DateTime.Now;
        All(5, 9, M("uid", s.uid, "time", TurnMs, "nextLimit", NextLimit, "pots", Bets(), "bets", PotMoney()));
        if (s.Robot) At(g.Sv.RobotDelay * (1 + Random.Shared.NextDouble()), () => Act(s, s.bet < maxBet ? 4 : 5, 0));
        else if (s.afk || s.conn.Closed) At(1, () => Auto(s));
        else At(TurnMs / 1000.0, () => { if (++s.idle >= 2 && !s.afk) { s.afk = true; All(5, 53, M("uid", s.uid)); } Auto(s); });
    }

    long NextLimit => Sng ? (long)g.Cfg["sngBlinds"].AsArray()[Math.Min((int)count / 3, g.Cfg["sngBlinds"].AsArray().Count - 1)] : bb;

    void Auto(Seat s) { if (run && turn == s.sit) Act(s, s.bet < maxBet ? 8 : 5, 0); }

    /// <summary>t: 4 call, 5 check, 6 raise by c chips added now, 7 all-in, 8 fold.</summary>
    void Act(Seat s, int t, long c)
    {
        if (!run || turn != s.sit) return;
        due = null;
        long toCall = maxBet - s.bet;
        if (t == 5 && toCall > 0) t = 4;
        if (t == 4 && toCall == 0) t = 5;
        if (t == 4 && toCall >= s.stack) t = 7;
        if (t == 6)
        {
            long a = Math.Max(c, maxBet + minRaise - s.bet);
            if (a >= s.stack) t = 7;
            else
            {
                Put(s, a);
                minRaise = s.bet - maxBet; maxBet = s.bet; Reopen(s);
                s.status = 5;
                All(5, 12, M("uid", s.uid, "maxBet", maxBet, "coins", a, "bet", s.bet));
            }
        }
        if (t == 7)
        {
            long a = s.stack;
            Put(s, a);
            if (s.bet > maxBet) { minRaise = Math.Max(minRaise, s.bet - maxBet); maxBet = s.bet; Reopen(s); }
            All(5, 13, M("uid", s.uid, "maxBet", maxBet, "coins", a, "bet", maxBet));
        }
        else if (t == 4) { Put(s, toCall); s.status = 6; All(5, 10, M("uid", s.uid, "maxBet", maxBet, "coins", toCall)); }
        else if (t == 5) { s.status = 7; All(5, 11, M("uid", s.uid)); }
        else if (t == 8) { s.folded = true; s.status = 4; All(5, 14, M("uid", s.uid)); }
        s.acted = true;
        Advance(s);
    }

    void Reopen(Seat s) { foreach (var o in hand) if (o != s) o.acted = false; }

    void Advance(Seat last)
    {
        var live = hand.Where(s => !s.folded).ToList();
        if (live.Count == 1) { EndHand(); return; }
        var act = live.Where(s => !s.allIn).ToList();
        var need = act.Where(s => !s.acted || s.bet < maxBet).ToList();
        if (need.Count > 0 && !(act.Count == 1 && act[0].bet >= maxBet)) { Prompt(NextIn(need, last.sit)); return; }
        if (street == 3 || act.Count <= 1) { EndHand(); return; }
        street++;
        for (int i = street == 1 ? 3 : 1; i > 0; i--) { board.Add(deck[0]); deck.RemoveAt(0); }
        foreach (var s in hand) { s.bet = 0; s.acted = false; if (!s.folded && !s.allIn) s.status = 2; }
        maxBet = 0; minRaise = bb;
        All(5, 8, M("cards", board, "sidePot", SidePot(Pots()), "pots", new long[9], "bets", PotMoney()));
        foreach (var h in live.Where(h => !h.Robot && seats[h.sit] == h))
            h.conn.Send(5, 64, M("cardType", Poker.Type(Poker.Best(board.Concat(h.cards).ToList()).score)));
        Prompt(NextIn(act, button));
    }

    /// <summary>Main pot then side pots, each with the players who can win it.</summary>
    List<(long all, List<Seat> who)> Pots()
    {
        var live = hand.Where(s => !s.folded).ToList();
        var levels = live.Where(s => s.allIn).Select(s => s.total).Append(hand.Max(s => s.total)).Distinct().OrderBy(x => x).ToList();
        var pots = new List<(long all, List<Seat> who)>();
        long prev = 0;
        foreach (var lv in levels)
        {
            long amount = hand.Sum(s => Math.Clamp(s.total - prev, 0, lv - prev));
            var who = live.Where(s => s.total >= lv).ToList();
            if (who.Count == 0 && pots.Count > 0) pots[^1] = (pots[^1].all + amount, pots[^1].who);
            else if (pots.Count > 0 && pots[^1].who.SequenceEqual(who)) pots[^1] = (pots[^1].all + amount, who);
            else if (amount > 0) pots.Add((amount, who));
            prev = lv;
        }
        return pots;
    }

    static List<object> SidePot(List<(long all, List<Seat> who)> pots) => pots.Select((p, i) => (object)M("index", i - 1, "all", p.all)).ToList();

    void EndHand()
    {
        turn = -1; due = null;
        var live = hand.Where(s => !s.folded).ToList();
        var pots = Pots();
        All(5, 6, M("sidePot", SidePot(pots), "nextLimit", NextLimit));
        if (live.Count > 1) while (board.Count < 5) { board.Add(deck[0]); deck.RemoveAt(0); }
        var best = live.ToDictionary(s => s, s => Poker.Best(board.Concat(s.cards).ToList()));
        var coins = new List<object>(); var potList = new List<object>();
        var won = new Dictionary<Seat, long>();
        for (int i = 0; i < pots.Count; i++)
        {
            var (all, who) = pots[i];
            var entries = new List<object>();
            if (who.Count == 1)
            {
                var w = who[0];
                won[w] = won.GetValueOrDefault(w) + all;
                entries.Add(M("uid", w.uid, "index", i - 1, "coinGot", all, "coin", all, "card", 0, "cardArray", new List<int>(), "cards", new List<int>(), "single", true, "allIn", w.allIn, "firstBet", false));
            }
            else
            {
                long top = who.Max(s => best[s].score);
                var winners = who.Where(s => best[s].score == top).ToList();
                long share = all / winners.Count, rest = all - share * winners.Count;
                foreach (var s in who)
                {
                    long got = winners.Contains(s) ? share + (s == winners[0] ? rest : 0) : 0;
                    if (got > 0) won[s] = won.GetValueOrDefault(s) + got;
                    entries.Add(M("uid", s.uid, "index", i - 1, "coinGot", got, "coin", got, "card", Poker.Type(best[s].score),
                        "cardArray", board.Concat(s.cards).ToList(), "cards", best[s].idx, "single", false, "allIn", s.allIn, "firstBet", false));
                }
            }
            coins.Add(entries);
            potList.Add(M("index", i - 1, "guess", who.Select(s => (object)s.uid).ToList()));
        }
        foreach (var kv in won) kv.Key.stack += kv.Value;
        run = false;
        All(5, 7, M("cards", board, "pots", potList, "isAllIn", hand.Any(s => s.allIn), "coins", coins));
        Server.Log($"table {Id}: hand {count} ends, board {string.Join(",", board)}, won {string.Join(",", won.Select(kv => kv.Key.uid + "+" + kv.Value))}");
        AfterHand(live, best, won);
        At(12, NextHand);
    }

    void AfterHand(List<Seat> live, Dictionary<Seat, (long score, int[] idx)> best, Dictionary<Seat, long> won)
    {
        foreach (var s in hand.Where(s => !s.Robot))
        {
            var u = s.conn.User;
            if (u == null) continue;
            long h0 = u.hands, w0 = u.wins;
            u.hands++;
            bool contested = live.Count > 1 && best.ContainsKey(s);
            if (won.GetValueOrDefault(s) > s.total) u.wins++;
            if (kind == "") u.normalScore += won.GetValueOrDefault(s) - s.total;
            if (contested && best[s].score > u.bestScore)
            {
                u.bestScore = best[s].score;
                var seven = board.Concat(s.cards).ToList();
                u.bestCards = best[s].idx.Select(i => seven[i]).ToArray();
            }
            g.CheckTasks(u, h0, w0);
            if (Happy) HappyAfterHand(s, u, contested && won.GetValueOrDefault(s) > 0 ? Poker.Type(best[s].score) : 0);
            g.Dirty();
        }
        if (Happy) All(5, 74, M("point", M("room" + Type, g.Jackpot.GetValueOrDefault(Type, 100000))));
    }

    void HappyAfterHand(Seat s, User u, int type)
    {
        g.Jackpot[Type] = g.Jackpot.GetValueOrDefault(Type, 100000) + bb;
        if (type is >= 1 and <= 3 && seats[s.sit] == s)
        {
            long win = g.Jackpot[Type] / 10;
            g.Jackpot[Type] -= win; u.bean += win;
            s.conn.Send(5, 75, M("jackPoint", win, "all", g.Jackpot[Type], "card", Poker.Names[type]));
            g.Refresh(s.conn, "bean");
        }
        u.lucky = Math.Min(100, u.lucky + 10);
        if (seats[s.sit] == s) g.Refresh(s.conn, "lucky");
    }

    /// <summary>The slot machine of happy rooms: spins when the lucky meter is full.</summary>
    public void Slot(Conn c)
    {
        var u = c.User;
        if (!Happy || u.lucky < 100) return;
        var items = Enumerable.Range(0, 3).Select(_ => Random.Shared.Next(1, 7)).ToList();
        long n = items.Distinct().Count() == 1 ? 100 : items.Distinct().Count() == 2 ? 30 : 10;
        u.lucky = 0; u.bean += n;
        c.Send(5, 62, M("items", items, "awards", M("bean", n)));
        g.Refresh(c, "lucky", "bean");
    }

    void NextHand()
    {
        if (run) return;
        foreach (var s in seats.Where(s => s != null && s.stack == 0 && !(Sng && s.status == 9)).ToList())
        {
            if (Sng)
            {
                SngOut(s, Count - sngPlace++);
                continue;
            }
            if (s.Robot) AddRobot(s, true);
            else s.status = 9;
        }
        if (Sng)
        {
            var left = seats.Where(s => s != null && s.stack > 0).ToList();
            if (left.Count == 1 && sngPlace > 0) { SngOut(left[0], 1); return; }
        }
        foreach (var s in seats.Where(s => s != null && s.Robot && s.stack < bb * 2 && kind == "")) { AddRobot(s, true); }
        foreach (var s in Humans.Where(h => h.conn.User != null && h.conn.User.lucky >= 100 && Happy).ToList()) Slot(s.conn);
        foreach (var s in Humans.Where(h => h.rebuy > 0 && !h.conn.Closed).ToList()) Sit(s, s.rebuy);
        if (CanStart) StartHand();
    }

    void SngOut(Seat s, int place)
    {
        var b = place == 1 ? def["bonus1"] : place == 2 ? def["bonus2"] : null;
        long coins = Game.J(b, "coins"), battle = Game.J(b, "battle");
        var u = s.conn?.User;
        if (u != null) { u.coins += coins; u.battleCoins += battle; u.battleScore += battle; g.Refresh(s.conn, "coins", "battleCoins", "battleScore"); }
        All(4, 33, M("uid", s.uid.ToString(), "num", place, "SNGPoint", coins, "SNGBattle", battle, "battleScore", u?.battleScore ?? 0));
        s.status = 9; s.stack = 0;
        if (place == 1) { foreach (var h in Humans.ToList()) { seats[h.sit] = null; h.conn.Table = null; } g.Tables.Remove(this); due = null; }
    }

    static int Minutes(Seat s) => (int)(DateTime.Now - s.since).TotalMinutes;

    /// <summary>Online reward of normal rooms: progress on t=37, then the award pushed when its minutes are up.</summary>
    void Online(Seat s)
    {
        var st = g.Cfg["online"].AsArray();
        if (kind != "") return;
        s.online = true;
        if (s.stage >= st.Count) { s.conn.Send(5, 65, M("msg", "今日在线奖励已领完{0}", "val", 0, "max", 0, "type", "finish")); return; }
        int need = (int)st[s.stage][0];
        if (Minutes(s) >= need)
        {
            long n = (long)st[s.stage][1];
            s.stage++; s.since = DateTime.Now;
            g.Grant(s.conn.User, "coins|" + n);
            s.conn.Send(5, 65, M("award", "coins|" + n));
            if (s.stage < st.Count) need = (int)st[s.stage][0];
        }
        s.conn.Send(5, 65, M("msg", "在线{0}分钟领奖", "val", Minutes(s), "max", need, "type", s.stage >= st.Count ? "finish" : ""));
    }

    /// <summary>Leaves the table (SYSTEM t=1, a change of room, a lost socket): chips back, LEAVE_OK to all.</summary>
    public void Leave(Conn c, bool isChange, int code)
    {
        var s = Of(c);
        if (s == null) { c.Table = null; return; }
        if (run && hand.Contains(s) && !s.folded)
        {
            if (turn == s.sit) Act(s, 8, 0);
            else { s.folded = true; s.status = 4; All(5, 14, M("uid", s.uid)); if (hand.Count(h => !h.folded) == 1) EndHand(); }
        }
        var u = c.User;
        long bean = 0, refund = 0;
        if (kind == "") u.coins += s.stack;
        else if (Happy) { bean = s.stack * s.ratio / 100; u.bean += bean; }
        else if (Sng && count == 0) { refund = (long)def["cost"]; u.coins += refund; }
        All(4, 4, M("uid", s.uid, "isChange", isChange, "code", code, "SNGStarted", Sng && count > 0, "bean", bean, "coins", refund));
        seats[s.sit] = null; c.Table = null; s.stack = 0;
        g.Refresh(c, "coins", "bean");
        if (!Humans.Any()) { g.Tables.Remove(this); due = null; }
    }
}
