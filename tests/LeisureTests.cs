using System;
using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using com.garvenix.texas.ui.scene;
using Xunit;

namespace Tests
{
    public class LeisureTests
    {
        static GameServer.User ToHall(GameRun run) => run.ToHall();

        static void Keys(GameRun run, string keys)
        {
            foreach (string k in keys.Split(',')) run.Send(k);
        }

        static void Expect(GameRun run, string scene, string text, double seconds = 20)
        {
            Assert.True(run.WaitForScreen(scene, text, seconds), text + "\n" + run.Screen());
        }

        // The leisure picker lists the server's rooms, their carry limits past the int range and just under a unit
        // shown rounded down (its right advert tile runs its own event); OK on the first
        // nine-seat card seats the player at that room's table, where the online reward of a normal table is paid when
        // its minutes are up, the bar showing the next stage until the last is paid.
        [Fact]
        public void LeisureRoomIsEnteredAndPaysTheOnlineReward()
        {
            using (GameRun run = new GameRun())
            {
                lock (run.Server.Game)
                {
                    run.Server.Game.Cfg["online"] = JsonNode.Parse("[[0, 500], [1, 1000]]");
                    run.Server.Game.Room(203)["max"] = 99999999L;
                    run.Server.Game.Room(204)["max"] = 2999999999L;
                }
                GameServer.User u = ToHall(run);
                Keys(run, "right,enter");
                Expect(run, "hall", "list[4]/ui_cihps/ui_cihps: 盲注：50/100");
                Expect(run, "hall", "list[6]/ui_maxCoins/ui_maxCoins: 9999.99万");
                Expect(run, "hall", "list[7]/ui_maxCoins/ui_maxCoins: 29.99亿");
                Thread.Sleep(1000);
                int from = run.Output.Length;
                Keys(run, "right,enter");
                Assert.True(run.WaitFor("OnClick:leisureRight toLeisureSelectView", 10, from), run.Output.Substring(from));
                Keys(run, "left,down,enter");
                Expect(run, "table", "roomName: 白手起家");
                Expect(run, "table", "恭喜获得奖励\\n金币500");
                Expect(run, "table", "ui_info: 0/1", 10);
                lock (run.Server.Game)
                {
                    Assert.Equal(201, run.Server.Game.Online[u.uid].Table.Type);
                    run.Server.Game.Online[u.uid].Table.seats.Single(s => s?.uid == u.uid).since = DateTime.Now.AddMinutes(-1);
                }
                Expect(run, "table", "恭喜获得奖励\\n金币1000");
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
                long bean;
                lock (run.Server.Game) bean = u.bean; // Saturday's check-in adds 5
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
                lock (run.Server.Game) Assert.Equal(bean + 20 - 20, u.bean);
            }
        }

        // The keys that type a number on the phone editor's keypad (1 2 3 del / 4 5 6 0 / 7 8 9 OK) and confirm it.
        static string Dial(string number)
        {
            System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
            int at = 0;
            foreach (char c in number + "#")
            {
                int to = c == '#' ? 11 : c == '0' ? 7 : (c - '1') / 3 * 4 + (c - '1') % 3;
                for (; at / 4 < to / 4; at += 4) keys.Add("down");
                for (; at % 4 < to % 4; at++) keys.Add("right");
                for (; at % 4 > to % 4; at--) keys.Add("left");
                for (; at / 4 > to / 4; at -= 4) keys.Add("up");
                keys.Add("enter");
            }
            return string.Join(",", keys);
        }

        // Prizes the player won show first in the history; OK in a detail claims it: a phone card asks for the number
        // on the keypad, a mailed prize is sent by mail; each entry then turns claimed.
        [Fact]
        public void Happy2PrizesAreClaimedFromTheHistory()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                GameServer.Period[] won;
                lock (run.Server.Game)
                {
                    u.guide2 = 1;
                    run.Server.Game.Refresh(u, "guide2");
                    won = new[] { "50元话费", "100欢乐豆" }.Select(n => run.Server.Game.periods.First(x => (string)x.def["name"] == n)).ToArray();
                    foreach (GameServer.Period p in won)
                    {
                        for (int i = 0; i < (int)p.def["all"]; i++) p.tickets.Add(i == 2 ? (u.uid, u.nick) : (0, "玩家" + i));
                        p.status = "DONE";
                        p.winTicket = 2;
                        p.winner = u.uid;
                    }
                }
                Keys(run, "down,enter");
                Expect(run, "hall", "ui_happy2(Clone)");
                Thread.Sleep(1000);
                Keys(run, "left,down,down,down,down");
                Expect(run, "hall", "list[0]/ui_item_name/ui_item_name: 50元话费");
                run.Send("enter");
                string id = u.uid.ToString();
                Expect(run, "hall", "获奖者:" + u.nick + "(ID:" + id.Substring(0, id.Length - 4) + "**" + id.Substring(id.Length - 2) + ")");
                run.Send("enter");
                Thread.Sleep(500);
                Keys(run, Dial("13800138000"));
                Expect(run, "hall", "话费将充值到13800138000");
                Expect(run, "hall", "list[0]/ui_item_name/ui_item_name: 100欢乐豆");
                run.Send("enter");
                Expect(run, "hall", "m_Happy2HistoryInfo/ui_item_name/ui_item_name: 100欢乐豆");
                run.Send("enter");
                Expect(run, "hall", "奖品已发送到您的邮箱");
                lock (run.Server.Game)
                {
                    Assert.All(won, p => Assert.True(p.claimed));
                    Assert.Contains(u.mails, m => m.title == "夺宝奖品" && m.grid_1 == "bean|100");
                }
            }
        }

        // The SNG list's left advert tile runs its own event; an SNG room is chosen and entered from its dialog (the
        // entry fee is paid); at the tournament's end the balance is shown, and OK on it leads back to the hall with the
        // SNG list reopened.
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
                int from = run.Output.Length;
                Keys(run, "down,enter");
                Assert.True(run.WaitFor("OnClick:SNGLeft toSNGSelectView", 10, from), run.Output.Substring(from));
                Keys(run, "up,enter");
                Expect(run, "hall", "bonusCoins2/bonusCoins2/Text: 1000");
                run.Send("enter");
                Expect(run, "table", "roomName: SNG新手赛");
                string mine = "\"uid\":\"" + u.uid + "\"";
                Func<bool> balanced = () => run.Output.Split('\n').Any(l => l.Contains("\"code\":33") && l.Contains(mine));
                for (int i = 0; i < 180 && !balanced(); i++) Thread.Sleep(1000);
                Assert.True(balanced(), run.Output);
                bool won;
                lock (run.Server.Game) won = u.battleCoins > 0;
                if (won) Expect(run, "table", "恭喜你获得第", 10);
                Thread.Sleep(1500);
                run.Send("enter");
                Expect(run, "hall", "ui_SNGSelect(Clone)", 30);
                lock (run.Server.Game) Assert.Equal(coins - 2000 + (u.battleCoins == 10 ? 5000 : u.battleCoins == 3 ? 1000 : 0), u.coins);
            }
        }
    }

    [Collection("engine")]
    public class LeisureRuleTests
    {
        static Hashtable Hist(string id, string status, string winner = null, int winStatus = 2)
        {
            Hashtable h = new Hashtable { ["id"] = id, ["status"] = status, ["ticket_number"] = new ArrayList { 1 } };
            if (winner != null) h["winner"] = new Hashtable { ["uuid"] = winner, ["status"] = winStatus };
            return h;
        }

        // The history puts my unclaimed wins first (and raises the win badge), then the undrawn, then the drawn.
        [Fact]
        public void HistoryListsUnclaimedWinsFirstThenUndrawnThenDrawn()
        {
            DataGlobal.player.coolNum = "10001";
            HappySelectManager m = HappySelectManager.getInstance();
            m.onGetHappyBuyHistory(new ArrayList { Hist("a", "OPENING"), Hist("b", "DONE", "10002"), Hist("c", "DONE", "10001"),
                Hist("d", "DONE", "10001", 3), Hist("e", "RAISED") });
            Assert.Equal("c,a,e,b,d", string.Join(",", m.HappyBuyHistoryList.Cast<Hashtable>().Select(h => h["id"])));
            Assert.True(m.bHaveNewAward);
            Assert.Same(m.HappyBuyHistoryList[1], m.getHistoryById("a"));
            m.onGetHappyBuyHistory(new ArrayList { Hist("d", "DONE", "10001", 3) });
            Assert.False(m.bHaveNewAward);
        }

        // A purchase adds its ticket numbers to the period's history entry, or makes one from the prize list.
        [Fact]
        public void BoughtTicketsJoinTheHistoryEntry()
        {
            HappySelectManager m = HappySelectManager.getInstance();
            m.onGetHappyBuyHistory(new ArrayList { Hist("a", "OPENING") });
            m.onHappyBuySocketEvent(CMDType.GAME, "66", "", new ArrayList { new Hashtable { ["id"] = "n", ["itemImg"] = "i", ["itemName"] = "奖品", ["status"] = "OPENING" } });
            m.onGetHappyBuyOk(new Hashtable { ["id"] = "a", ["ticket_number"] = new ArrayList { 2, 3 } });
            m.onGetHappyBuyOk(new Hashtable { ["id"] = "n", ["ticket_number"] = new ArrayList { 7 } });
            Assert.Equal(new object[] { 1, 2, 3 }, ((ArrayList)m.getHistoryById("a")["ticket_number"]).ToArray());
            Hashtable n = m.getHistoryById("n");
            Assert.Equal("奖品", n["name"]);
            Assert.Equal(new object[] { 7 }, ((ArrayList)n["ticket_number"]).ToArray());
        }
    }
}
