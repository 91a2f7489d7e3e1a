using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

namespace Tests
{
    public class LeisureTests
    {
        // Signs in as a new guest, declines the guide prompt and closes what the first start puts up (check-in,
        // activities) until the hall menu takes keys.
        static GameServer.User ToHall(GameRun run)
        {
            Assert.True(run.WaitFor("showLoginView", 60), run.Output);
            Thread.Sleep(1500);
            run.Send("enter");
            Assert.True(run.WaitFor("is firstLogin", 60), run.Output);
            for (int i = 0; i < 20 && !run.WaitFor("新手引导提示 取消", 1); i++) run.Send("back");
            for (int i = 0; i < 40 && !run.Output.Contains("hide ActivityView"); i++)
            {
                string s = run.Screen();
                if (s.Contains("ui_CheckInView") && !s.Contains("ui_award_items")) run.Send("enter");
                else if (s.Contains("(Clone)")) run.Send("back");
                Thread.Sleep(1000);
            }
            if (!run.Output.Contains("hide ActivityView")) System.IO.File.WriteAllText("/tmp/wl/last-hall.log", run.Output);
            Assert.Contains("hide ActivityView", run.Output);
            Thread.Sleep(1000);
            lock (run.Server.Game) return run.Server.Game.Store.users.Values.Single();
        }

        static void Keys(GameRun run, string keys)
        {
            foreach (string k in keys.Split(',')) run.Send(k);
        }

        static void Expect(GameRun run, string scene, string text, double seconds = 20)
        {
            bool ok = false;
            try { ok = run.WaitForScreen(scene, text, seconds); } catch (System.IO.IOException) { }
            if (!ok) System.IO.File.WriteAllText("/tmp/wl/last-" + run.GetHashCode() + ".log", run.Output);
            Assert.True(ok, text);
        }

        // The leisure picker lists the server's rooms; OK on the first nine-seat card seats the player at that room's
        // table, where the online reward of a normal table is paid when its minutes are up.
        [Fact]
        public void LeisureRoomIsEnteredAndPaysTheOnlineReward()
        {
            using (GameRun run = new GameRun())
            {
                lock (run.Server.Game) run.Server.Game.Cfg["online"] = JsonNode.Parse("[[0, 500]]");
                GameServer.User u = ToHall(run);
                Keys(run, "right,enter");
                Expect(run, "hall", "list[4]/ui_cihps/ui_cihps: 盲注：50/100");
                Thread.Sleep(1000);
                Keys(run, "down,enter");
                Expect(run, "table", "roomName: 白手起家");
                Expect(run, "table", "恭喜获得奖励");
                lock (run.Server.Game) Assert.Equal(201, run.Server.Game.Online[u.uid].Table.Type);
            }
        }

        // A new player's first visit plays the prize-draw tutorial with OK; then a real draw ticket is bought with beans
        // (two, chosen with Right) and the purchase shows in the history list and its ticket numbers in the detail.
        [Fact]
        public void Happy2TutorialThenTicketBoughtAndShownInHistory()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                Keys(run, "down,enter");
                Expect(run, "hall", "ui_happy2(Clone)");
                Thread.Sleep(1500);
                foreach (string step in new[] { "欢乐豆可以在左边用来夺宝", "送你10个欢乐豆", "第1个商品", "您已经购买 0 份,最多可再购买 1 份", "10秒后就要开奖了" })
                {
                    run.Send("enter");
                    Expect(run, "hall", step);
                }
                Expect(run, "hall", "ui_award_items[0]/Text: 欢乐豆20", 30);
                Thread.Sleep(1500);
                run.Send("enter");
                Thread.Sleep(1500);
                Keys(run, "left,enter");
                Expect(run, "hall", "您已经购买 0 份,最多可再购买 3 份");
                Keys(run, "right,enter");
                Expect(run, "hall", "已售出:2份");
                Keys(run, "down,down,down,down");
                Expect(run, "hall", "sub_Navigator/singleSelect/singleSelect/list/list[0]/ui_item_name/ui_item_name: 10万金币");
                run.Send("enter");
                Expect(run, "hall", "ui_ticket_nums: 10000001 10000002");
                lock (run.Server.Game) Assert.Equal(100 + 20 - 20, u.bean);
            }
        }

        // A prize the player won shows first in the history; OK in its detail claims it, the server sends it by mail and
        // the entry turns claimed.
        [Fact]
        public void Happy2PrizeIsClaimedFromTheHistory()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                GameServer.Period p;
                lock (run.Server.Game)
                {
                    u.guide2 = 1;
                    run.Server.Game.Refresh(u, "guide2");
                    p = run.Server.Game.periods.First(x => (string)x.def["name"] == "100欢乐豆");
                    for (int i = 0; i < 5; i++) p.tickets.Add(i == 2 ? (u.uid, u.nick) : (0, "玩家" + i));
                    p.status = "DONE";
                    p.winTicket = 2;
                    p.winner = u.uid;
                }
                Keys(run, "down,enter");
                Expect(run, "hall", "ui_happy2(Clone)");
                Thread.Sleep(1000);
                Keys(run, "left,down,down,down,down");
                Expect(run, "hall", "list[0]/ui_item_name/ui_item_name: 100欢乐豆");
                run.Send("enter");
                string id = u.uid.ToString();
                Expect(run, "hall", "获奖者:" + u.nick + "(ID:" + id.Substring(0, id.Length - 4) + "**" + id.Substring(id.Length - 2) + ")");
                run.Send("enter");
                Expect(run, "hall", "奖品已发送到您的邮箱");
                lock (run.Server.Game)
                {
                    Assert.True(p.claimed);
                    Assert.Contains(u.mails, m => m.title == "夺宝奖品" && m.grid_1 == "bean|100");
                }
            }
        }

        // An SNG room is chosen and entered from its dialog (the entry fee is paid); at the tournament's end the balance
        // is shown, and OK on it leads back to the hall with the SNG list reopened.
        [Fact]
        public void SngRoomIsEnteredAndItsBalanceLeadsBackToTheHall()
        {
            using (GameRun run = new GameRun(setup: s => s.TurnSeconds = 1))
            {
                lock (run.Server.Game) run.Server.Game.Room(401)["chips"] = 20L;
                GameServer.User u = ToHall(run);
                long coins = u.coins;
                Keys(run, "right,down,enter");
                Expect(run, "hall", "roomLists[0]/cost/cost: 2000");
                run.Send("enter");
                Expect(run, "hall", "bonusCoins2/bonusCoins2/Text: 1000");
                run.Send("enter");
                Expect(run, "table", "roomName: SNG新手赛");
                string mine = "\"uid\":\"" + u.uid + "\"";
                Func<bool> balanced = () => run.Output.Split('\n').Any(l => l.Contains("\"code\":33") && l.Contains(mine));
                for (int i = 0; i < 180 && !balanced(); i++) Thread.Sleep(1000);
                if (!balanced()) System.IO.File.WriteAllText("/tmp/wl/last-sng.log", run.Output);
                Assert.True(balanced(), run.Output);
                string screen = run.Screen();
                lock (run.Server.Game)
                    if (u.battleCoins > 0) Assert.Contains("恭喜你获得第", screen);
                Thread.Sleep(1500);
                run.Send("enter");
                Expect(run, "hall", "ui_SNGSelect(Clone)", 30);
                lock (run.Server.Game) Assert.Equal(coins - 2000 + (u.battleCoins == 10 ? 5000 : u.battleCoins == 3 ? 1000 : 0), u.coins);
            }
        }
    }
}
