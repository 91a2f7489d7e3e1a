using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using com.garvenix.texas.ui.scene;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Tests
{
    // The poker table driven from the hall with the keys against the stand-in server.
    public class TableTests
    {
        // A new guest declines the guide and closes what the hall opens; quick start then takes him to a table,
        // where he checks or calls each turn until the showdown. His stack on the screen is the one the server
        // computed, and leaving pays it back to the wallet shown in the hall.
        [Fact]
        public void HandFromQuickStartToBalanceAndBackToTheHall()
        {
            using (GameRun run = new GameRun(setup: s => s.TurnSeconds = 60))
            {
                Assert.True(run.WaitFor("showLoginView", 60), run.Output);
                Thread.Sleep(1500);
                run.Send("enter");
                Assert.True(run.WaitFor("hall scene start  is firstLogin", 60), run.Output);
                for (int i = 0; i < 10 && !run.Output.Contains("新手引导提示"); i++)
                {
                    Thread.Sleep(1000);
                    run.Send("back");
                }
                // then whatever the hall opens by itself (check-in, its award, activities) is closed
                for (int i = 0; i < 4; i++)
                {
                    Thread.Sleep(2500);
                    if (run.Screen().Contains("(Clone)")) run.Send("back");
                }
                Assert.True(run.WaitForScreen("hall", "ui_coins", 10), run.Screen());
                Assert.DoesNotContain("(Clone)", run.Screen());
                GameServer.User u;
                lock (run.Server.Game) u = run.Server.Game.Store.users.Values.Single();

                run.Send("enter");
                Assert.True(run.WaitForScreen("table", "Roles/Role0/nick/nick: " + u.nick, 20), run.Screen());
                for (int i = 0; i < 120 && !run.Output.Contains("\"isAllIn\""); i++)
                {
                    if (run.Screen().Contains("轮到你行动了"))
                        run.Send("right");
                    Thread.Sleep(500);
                }
                Assert.Contains("\"isAllIn\"", run.Output);
                // the next hand waits for the server, so the stack stays as the balance left it
                lock (run.Server.Game)
                {
                    long stack = run.Server.Game.Tables.Single().seats.First(s => s != null && s.uid == u.uid).stack;
                    Assert.True(run.WaitForScreen("table", "Role0/chips/chips: " + Util.formatChips10w(stack) + "\n", 20), run.Screen());
                }
                Assert.True(run.WaitForScreen("table", "赢得", 10), run.Screen());

                run.Send("back");
                Assert.True(run.WaitForScreen("table", "确定退出牌桌？", 10), run.Screen());
                run.Send("enter");
                Assert.True(run.WaitForScreen("table", "休闲赛结算", 10), run.Screen());
                Thread.Sleep(1000);
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_coins/ui_coins: " + u.coins + "\n", 20), run.Screen());
            }
        }
    }

    // The table's own rules, on a table scene fed the server's pushes in-process.
    [Collection("engine")]
    public class TableRuleTests
    {
        static bool globals;

        static Hashtable H(params object[] kv)
        {
            Hashtable h = new Hashtable();
            for (int i = 0; i < kv.Length; i += 2) h[kv[i]] = kv[i + 1];
            return h;
        }

        static ArrayList Seats(params (int sit, object v)[] at)
        {
            ArrayList a = new ArrayList(new object[9]);
            for (int i = 0; i < 9; i++) a[i] = 0L;
            foreach (var (sit, v) in at) a[sit] = v;
            return a;
        }

        // A table scene with the player (uid 1000, 10000 chips) at seat mySit and robots at the other seats given.
        static TableScene Table(int mySit, params int[] others)
        {
            if (!globals)
            {
                globals = true;
                Scenes.Register();
                EngineHost.RegisterScene("tableRules", () =>
                {
                    GameObject global = new GameObject("Global");
                    global.AddComponent<FileUtil>();
                    global.AddComponent<Util>();
                    global.AddComponent<com.garvenix.texas.net.SocketGlobal>();
                    global.AddComponent<RunOnU3dThread>();
                    global.AddComponent<DialogGlobal>().dialogPrefab = Resources.Load<GameObject>("common/prefab/ui_dialog").GetComponent<Dialog>();
                });
                string dir = System.IO.Directory.CreateTempSubdirectory("table-").FullName;
                EngineHost.Init(dir, dir, dir);
                EngineHost.LoadFirstScene("tableRules");
            }
            DataGlobal.player = new Player { uid = "1000", sit = mySit, roomType = 202, roomID = 5 };
            Application.LoadLevel("table");
            EngineHost.Frame();
            EngineHost.Frame();
            TableScene table = (TableScene)BaseScene.CurScene;
            Hashtable users = H("uid1000", H("nick", "me", "avatar", "a-0", "gameCoins", 10000L, "sit", mySit));
            ArrayList players = new ArrayList(new object[9]), status = Seats((mySit, 2));
            players[mySit] = H("uid", 1000L, "coins", 10000L);
            foreach (int s in others)
            {
                users["uid" + (900 + s)] = H("nick", "bot" + s, "avatar", "a-1", "gameCoins", 20000L, "sit", s);
                players[s] = H("uid", 900L + s, "coins", 20000L);
                status[s] = 2;
            }
            table.handleData(CMDType.GAME, "0", "", H("typeName", "normal", "roomName", "丰衣足食", "button", mySit, "enterCoins", 10000L,
                "limit", 500L, "type", 202, "roomID", 5, "date", "20261218", "count", 0L, "run", 0, "users", users, "players", players,
                "status", status, "pots", Seats(), "card", 0, "cards", new ArrayList()));
            return table;
        }

        static object Call(TableScene t, string method, params object[] args)
        {
            MethodInfo m = typeof(TableScene).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).First(x => x.Name == method && x.GetParameters().Length == args.Length);
            return m.Invoke(t, args);
        }

        static long Raise(TableScene t, int step)
        {
            typeof(TableScene).GetField("raiseCurrentStep", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, step);
            return (long)Call(t, "getCurrentRaise");
        }

        // Seats are drawn relative to the player's: his is Role0 and the others follow clockwise. A watcher without a
        // seat (-1) has seat 8 at Role0 and no rank of his own.
        [Fact]
        public void SeatsTurnSoThePlayersOwnIsRole0()
        {
            TableScene t = Table(3, 5, 1);
            string screen = EngineHost.ScreenText();
            Assert.Contains("Roles/Role0/nick/nick: me\n", screen);
            Assert.Contains("Roles/Role2/nick/nick: bot5\n", screen);
            Assert.Contains("Roles/Role7/nick/nick: bot1\n", screen);
            Assert.Equal(8, Call(t, "getSit", 2));
            DataGlobal.player.sit = -1;
            Assert.Equal(0, Call(t, "getSit", 8));
            Assert.Equal(0, Call(t, "getMyRank"));
        }

        // Facing a raise to 1500 over a 500 big blind, OK alone calls 1000, each step adds half a big blind over the
        // minimum re-raise (to 2500), and past the last step the whole stack goes in. After the flop the first step
        // bets one big blind. A stack of more steps than a short holds still ends all-in.
        [Fact]
        public void RaiseStepsStartAtTheMinimumRaiseAndEndAllIn()
        {
            TableScene t = Table(3, 5);
            t.handleData(CMDType.GAME, "2", "", H("date", "20261218", "count", 1L, "coins", Seats((3, 9500L), (5, 19750L)), "bet", 500L,
                "cardType", 10, "pots", Seats((3, 500L), (5, 250L)), "button", 5, "players", Seats((3, 2), (5, 2)), "cards", new ArrayList { 65, 66 }));
            t.handleData(CMDType.GAME, "12", "", H("uid", 905L, "maxBet", 1500L, "coins", 1250L, "bet", 1500L));
            t.handleData(CMDType.GAME, "9", "", H("uid", 1000L, "time", 15000, "nextLimit", 500L, "pots", Seats((3, 500L), (5, 1500L)), "bets", Seats()));
            Assert.Contains("okText/okText: 跟注\\n(1000)\n", EngineHost.ScreenText());
            Assert.Equal(1000L, Raise(t, 0));
            Assert.Equal(2000L, Raise(t, 1));
            Assert.Equal(2500L, Raise(t, 3));
            Assert.Equal(9500L, Raise(t, 30));

            t.handleData(CMDType.GAME, "10", "", H("uid", 1000L, "maxBet", 1500L, "coins", 1000L));
            t.handleData(CMDType.GAME, "8", "", H("cards", new ArrayList { 17, 18, 19 }, "sidePot", new ArrayList { H("index", -1, "all", 3000L) },
                "pots", Seats(), "bets", Seats((3, 1500L), (5, 1500L))));
            t.handleData(CMDType.GAME, "9", "", H("uid", 1000L, "time", 15000, "nextLimit", 500L, "pots", Seats(), "bets", Seats((3, 1500L), (5, 1500L))));
            Assert.Equal(500L, Raise(t, 1));
            Assert.Equal(750L, Raise(t, 2));

            t.handleData(CMDType.GAME, "2", "", H("date", "20261218", "count", 2L, "coins", Seats((3, 10000000L), (5, 19750L)), "bet", 500L,
                "cardType", 10, "pots", Seats((3, 500L), (5, 250L)), "button", 5, "players", Seats((3, 2), (5, 2)), "cards", new ArrayList { 65, 66 }));
            t.handleData(CMDType.GAME, "9", "", H("uid", 1000L, "time", 15000, "nextLimit", 500L, "pots", Seats((3, 500L), (5, 250L)), "bets", Seats()));
            Assert.Equal(10000000L, Raise(t, 40000));
        }

        // The street's bets fly into the pots the server names: the main pot (index -1) in Pot8, side pots by index.
        [Fact]
        public void NextCardCollectsTheBetsIntoMainAndSidePots()
        {
            TableScene t = Table(0, 4, 6);
            t.handleData(CMDType.GAME, "2", "", H("date", "20261218", "count", 1L, "coins", Seats((0, 9500L), (4, 1000L), (6, 19750L)), "bet", 500L,
                "cardType", 10, "pots", Seats((0, 500L), (6, 250L)), "button", 4, "players", Seats((0, 2), (4, 2), (6, 2)), "cards", new ArrayList { 65, 66 }));
            t.handleData(CMDType.GAME, "13", "", H("uid", 904L, "maxBet", 1000L, "coins", 1000L, "bet", 1000L));
            t.handleData(CMDType.GAME, "8", "", H("cards", new ArrayList { 17, 18, 19 }, "sidePot", new ArrayList { H("index", -1, "all", 2500L), H("index", 0, "all", 1000L) },
                "pots", Seats(), "bets", Seats((0, 1000L), (4, 1000L), (6, 1500L))));
            EngineHost.RunFor(2f);
            string screen = EngineHost.ScreenText();
            Assert.Contains("Pots/Pot8: 2500\n", screen);
            Assert.Contains("Pots/Pot0: 1000\n", screen);
            Assert.DoesNotContain("Bets/Bet", screen);
        }

        // Codes are suit*16 + rank (suit 1 diamonds .. 4 spades, rank 1 ace .. 13 king); every card the server
        // deals has its own face, and hand types 1..10 have names while 0 has none.
        [Fact]
        public void CardCodesMapToFacesAndHandTypesToNames()
        {
            Assert.Equal("AS", Card.getCard(4 * 16 + 1));
            Assert.Equal("TD", Card.getCard(1 * 16 + 10));
            Assert.Equal("KH", Card.getCard(3 * 16 + 13));
            Assert.Equal("♣10", Card.getCard(2 * 16 + 10, true));
            Assert.Null(Card.getCard(0));
            Assert.Equal("", Card.getCard(0, true));
            Assert.Equal(52, GameServer.Poker.Deck().Select(c => Card.getCard(c)).Where(f => f != null).Distinct().Count());
            Assert.Equal("皇家同花顺", Card.getCardType(1));
            Assert.Equal("一对", Card.getCardType(9));
            Assert.Equal("高牌", Card.getCardType(10));
            Assert.Null(Card.getCardType(0));
        }
    }
}
