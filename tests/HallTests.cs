using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    public class HallTests
    {
        internal static GameServer.User ToHall(GameRun run) => run.ToHall();

        internal static void Keys(GameRun run, string keys)
        {
            foreach (string k in keys.Split(',')) run.Send(k);
        }

        [Fact]
        public void QuickStartSeatsThePlayerAtTheTable()
        {
            using (GameRun run = new GameRun())
            {
                ToHall(run);
                run.Send("enter");
                Assert.True(run.WaitForScreen("table", "", 20), run.Screen());
                lock (run.Server.Game) Assert.Contains(run.Server.Game.Tables, t => t.Count > 0);
            }
        }

        // Back on the menu opens the exit prompt (quick game preselected) with the unclaimed task coins; its first entry quits.
        [Fact]
        public void ExitPromptQuitsTheGame()
        {
            using (GameRun run = new GameRun())
            {
                ToHall(run);
                run.Send("back");
                Assert.True(run.WaitForScreen("hall", "别走嘛！\\n您今天至少还有", 10), run.Screen());
                Keys(run, "up,up,enter");
                Assert.True(run.Exited(10), run.Output);
            }
        }

        // The first start's guide prompt opens the tips scene; the sample hands are played with the remote's keys (OK
        // reaches the scene as KeypadEnter), the guide award is shown, and its closing dialog leads back to the hall.
        [Fact]
        public void TutorialIsPlayedWithTheRemoteAndEndsInTheHall()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("showLoginView", 60), run.Output);
                Thread.Sleep(1500);
                run.Send("enter");
                Assert.True(run.WaitFor("is firstLogin", 60), run.Output);
                for (int i = 0; i < 10 && !run.Screen().StartsWith("--- screen tips"); i++)
                {
                    run.Send("enter");
                    Thread.Sleep(2000);
                }
                Assert.True(run.WaitForScreen("tips", "欢迎", 20), run.Screen());
                string screen = "";
                for (int i = 0; i < 120 && !(screen = run.Screen()).Contains("新手引导奖励"); i++)
                {
                    Keys(run, screen.Contains("加点注试试看吧") ? "up,enter" : "enter");
                    Thread.Sleep(1000);
                }
                Assert.Contains("新手引导奖励", screen);
                Thread.Sleep(1500);
                run.Send("enter");
                Assert.True(run.WaitForScreen("tips", "恭喜您完成新手特训", 10), run.Screen());
                Keys(run, "right,enter");
                Assert.True(run.WaitForScreen("hall", "ui_coins", 20), run.Screen());
                lock (run.Server.Game) Assert.Equal(1, run.Server.Game.Store.users.Values.Single().guide);
            }
        }

        // A notice the server pushes (SYSTEM NOTIFY) scrolls across the hall.
        [Fact]
        public void NotifyPushShowsInTheHall()
        {
            using (GameRun run = new GameRun())
            {
                ToHall(run);
                lock (run.Server.Game)
                    foreach (GameServer.Conn c in run.Server.Game.Online.Values)
                        c.Send(4, 56, new System.Collections.Generic.Dictionary<string, object>(), "今晚八点开赛");
                Assert.True(run.WaitForScreen("hall", "ui_connect: 今晚八点开赛", 10), run.Screen());
            }
        }

        // A second start logs in with the saved login; a connection lost in the hall then is noticed, the socket reconnects
        // and LOGIN is sent again with the saved account; the hall then takes keys.
        [Fact]
        public void LostConnectionInTheHallLogsInAgain()
        {
            using (GameRun first = new GameRun())
            {
                ToHall(first);
                first.Send("quit");
                Assert.True(first.Exited(10));
                using (GameRun run = new GameRun(dir: first.Dir, server: first.Server))
                {
                    run.ResetInTheHall(ToHall(run));
                    run.Send("back");
                    Assert.True(run.WaitForScreen("hall", "别走嘛", 10), run.Screen());
                }
            }
        }

        // With coins down to the floor the relief window comes up; OK claims it and the hall shows the server's coins.
        [Fact]
        public void ReliefIsClaimedWhenCoinsRunOut()
        {
            string files = Directory.CreateTempSubdirectory("wh-").FullName;
            using (GameRun run = new GameRun(setup: s =>
            {
                foreach (string f in Directory.GetFiles(s.FilesDir, "*", SearchOption.AllDirectories))
                {
                    string to = Path.Combine(files, Path.GetRelativePath(s.FilesDir, f));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.WriteAllText(to, Regex.Replace(File.ReadAllText(f), "\"coins\": \\d+", "\"coins\": 100"));
                }
                s.FilesDir = files;
            }))
            {
                GameServer.User u = ToHall(run);
                Assert.Equal(200, u.coins);
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_coins: 2200\n", 10), run.Screen());
                Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), u.salvage);
            }
        }
    }

    public class HallMenuTests
    {
        // Each menu entry, reached with the arrows along the hall's own key map, opens its view with OK.
        [Theory]
        [InlineData("down", "ui_happy2(Clone)")]
        [InlineData("right", "ui_leisure(Clone)")]
        [InlineData("right,down", "ui_SNGSelect(Clone)")]
        [InlineData("down,right", "暂未开放，敬请期待！")]
        [InlineData("down,down", "ui_person(Clone)")]
        [InlineData("down,down,right", "ui_mail(Clone)")]
        [InlineData("down,down,right,right", "ui_bag(Clone)")]
        [InlineData("down,down,right,right,right", "ui_Task(Clone)")]
        [InlineData("down,right,down,left,left,left,left", "ui_rank(Clone)")]
        [InlineData("down,right,down,left,left,left", "ui_bonus(Clone)")]
        [InlineData("down,right,down,left,left", "ui_vip(Clone)")]
        [InlineData("down,right,down,left", "ui_activity(Clone)")]
        [InlineData("down,right,down,enter,wait 2", "ui_Mall(Clone)/")] // the mall shows its texts from a tab on
        public void MenuEntryOpensItsView(string keys, string view)
        {
            using (GameRun run = new GameRun())
            {
                HallTests.ToHall(run);
                HallTests.Keys(run, keys + ",enter");
                Assert.True(run.WaitForScreen("hall", view, 20), run.Screen());
            }
        }
    }

    [Collection("engine")]
    public class HallRuleTests
    {
        // The hall's custom map moves only where an entry names a neighbour; a grid map wraps unless edged and skips bans.
        [Fact]
        public void KeyMapMovesAndSkipsBans()
        {
            KeyMap custom = new KeyMap(new Hashtable { { "0", new Hashtable { { "down", "1" }, { "right", "2" } } } });
            Assert.Equal(2, custom.getNext(KeyMap.Direct.RIGHT, 0));
            Assert.Equal(0, custom.getNext(KeyMap.Direct.UP, 0));
            Assert.Equal(5, custom.getNext(KeyMap.Direct.LEFT, 5));

            KeyMap grid = new KeyMap(3, 3);
            Assert.Equal(1, grid.getNext(KeyMap.Direct.RIGHT, 0));
            Assert.Equal(0, grid.getNext(KeyMap.Direct.RIGHT, 2));
            Assert.Equal(2, grid.getNext(KeyMap.Direct.LEFT, 0));
            grid.ban(1);
            Assert.Equal(2, grid.getNext(KeyMap.Direct.RIGHT, 0));
            Assert.Equal(0, grid.getNext(KeyMap.Direct.LEFT, 2));
            grid.edge = true;
            Assert.Equal(2, grid.getNext(KeyMap.Direct.RIGHT, 2));
        }

        // OK on an entry with a child navigator hands the keys to the child; Back there returns them to the parent.
        // The remote's OK may come as KeypadEnter or as Return (views that map the OK key to Return).
        [Fact]
        public void NavigatorGoesToItsChildAndBack()
        {
            string dir = Directory.CreateTempSubdirectory("wh-").FullName;
            UnityEngine.EngineHost.Init(dir, dir, dir);
            Navigator parent = new UnityEngine.GameObject("parent").AddComponent<Navigator>();
            Navigator child = new UnityEngine.GameObject("child").AddComponent<Navigator>();
            parent.isActive = true;
            parent.setKeyMap(new KeyMap(4));
            parent.navigators = new Navigator[] { child };
            parent.parentNavigator = null;
            child.isActive = false;
            child.setKeyMap(new KeyMap(4));
            child.parentNavigator = parent;
            child.displayObject = child.transform;
            child.displayObject.gameObject.SetActive(false);
            int entered = 0;
            parent.initDelegates(4);
            parent.setNavigatorActive(0, () => entered++);
            parent.setNavigatorActive(1, () => entered += 10);

            parent.switchSub(0);
            parent.navigate(UnityEngine.KeyCode.Return);
            Assert.Equal(1, entered);
            Assert.True(child.isActive && child.gameObject.activeSelf);
            Assert.Equal(1, parent.navigate(UnityEngine.KeyCode.DownArrow));
            Assert.Equal(1, child.getSelectIndex());
            Assert.Equal(0, parent.getSelectIndex());

            parent.navigate(UnityEngine.KeyCode.Escape);
            Assert.True(parent.isActive);
            Assert.False(child.isActive);
            Assert.Equal(1, parent.navigate(UnityEngine.KeyCode.DownArrow));
            Assert.Equal(1, parent.getSelectIndex());
            parent.navigate(UnityEngine.KeyCode.KeypadEnter);
            Assert.Equal(11, entered);
        }
    }
}
