/*
 * Drives the game end to end through GameRun: each fact starts a player against an in-process
 * server, steps through the hall by sending key names on standard input, reads the printed screen,
 * and checks both the text shown and the user record on the server. The helpers build on each
 * other: ToCheckIn signs in and stops at the check-in view, ToActivities moves on from there, and
 * ToHall uses both, so each fact starts from the furthest state it needs. The test reads or
 * changes the server's user record only under a lock on the game, and it polls for coin changes
 * with Eventually because the player's claims arrive over the network. The last two facts call
 * client classes directly, with no player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using com.garvenix.texas.ui.scene;
using Xunit;

namespace Tests
{
    // Activities, daily check-in, lottery, tasks and mail, driven from the hall with the keys.
    public class ActivityTests
    {
        // Signs in as a new guest and declines the guide prompts; returns once the check-in view is up.
        static GameServer.User ToCheckIn(GameRun run)
        {
            Assert.True(run.WaitFor("showLoginView", 60), run.Output);
            // Enter goes to the login view only after this pause.
            Thread.Sleep(1500);
            run.Send("enter");
            // The hall's start line reports a first login, which is when the guide prompt follows.
            Assert.True(run.WaitFor("hall scene start  is firstLogin", 60), run.Output);
            for (int i = 0; i < 20 && !run.Screen().Contains("ui_CheckInView"); i++)
            {
                // Back is sent while no guide prompt has been printed yet, or while the screen
                // shows the prompt's play-now text; up to 20 rounds, one second apart, until the
                // check-in view appears.
                if (!run.Output.Contains("新手引导提示") || run.Screen().Contains("赶紧让我们来玩局游戏吧")) run.Send("back");
                Thread.Sleep(1000);
            }
            Assert.True(run.WaitForScreen("hall", "ui_CheckInView", 20), run.Screen());
            Thread.Sleep(1000);
            // A fresh server holds just the one guest, so Single both finds the user and checks
            // that no other account was created.
            lock (run.Server.Game) return run.Server.Game.Store.users.Values.Single();
        }

        // From the check-in view past its award window to the activity list; returns the award window.
        static string ToActivities(GameRun run)
        {
            run.Send("enter");
            Assert.True(run.WaitForScreen("hall", "ui_award_items", 20), run.Screen());
            // The award window is captured before the next Enter closes it and opens the activity
            // list.
            string award = run.Screen();
            Thread.Sleep(800);
            run.Send("enter");
            Assert.True(run.WaitForScreen("hall", "ui_activity(Clone)", 20), run.Screen());
            Thread.Sleep(1000);
            return award;
        }

        // To the hall menu, past check-in and activities.
        static GameServer.User ToHall(GameRun run)
        {
            GameServer.User u = ToCheckIn(run);
            ToActivities(run);
            run.Send("back");
            Assert.True(run.WaitFor("hide ActivityView", 10), run.Output);
            Thread.Sleep(1000);
            return u;
        }

        static string Keys(GameRun run, string keys, string text)
        {
            // Keys are comma separated and empty entries are dropped, so an empty string sends
            // nothing and only waits for the text.
            foreach (string k in keys.Split(',', StringSplitOptions.RemoveEmptyEntries)) run.Send(k);
            Assert.True(run.WaitForScreen("hall", text, 20), run.Screen());
            return run.Screen();
        }

        static void Eventually(Func<bool> ok, string what)
        {
            for (int i = 0; i < 100 && !ok(); i++) Thread.Sleep(100);
            // Polls up to 100 times, 100 ms apart, so it waits about ten seconds, then checks once
            // more so that the failure message shows the final state.
            Assert.True(ok(), what);
        }

        /// <summary>
        /// Parses a JSON file from the server's files folder, so the expected awards come from the
        /// same configuration the server pays from.
        /// </summary>
        static JsonNode Config(GameRun run, string file) => JsonNode.Parse(File.ReadAllText(Path.Combine(run.Server.FilesDir, file)));

        [Fact]
        public void CheckInAddsTheDaysAwardOnceADay()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToCheckIn(run);
                long coins = u.coins;
                int day = (int)DateTime.Now.DayOfWeek;
                // DayOfWeek counts Sunday as 0 through Saturday as 6, and that number is matched
                // against each entry's week field; on a Wednesday, for example, the entry with
                // week 3 gives the coins expected.
                long award = (long)Config(run, "config/CheckInConfig.json")["weekly"].AsArray().First(w => (int)w["week"] == day)["awards"]["coins"];
                Assert.Contains("Text: 金币x" + award + "\n", ToActivities(run));
                Eventually(() => u.coins == coins + award, "coins " + u.coins);
                // The server records the check-in as text ending in a colon and the weekday
                // number.
                Assert.EndsWith(":" + day, u.checkin);

                run.Send("quit");
                Assert.True(run.Exited(20));
                // Reusing the same folder and server keeps the account the player stored and the
                // user it maps to, so the second start signs in without the login key and meets a
                // check-in already done today.
                using (GameRun again = new GameRun(dir: run.Dir, server: run.Server))
                {
                    // signs in again by itself; today's check-in is not offered again
                    Assert.True(again.WaitFor("show ActivityView", 60), again.Output);
                    Assert.DoesNotContain("show CheckInView", again.Output);
                    // The coins stay at their value from the first run, so no second award was
                    // paid.
                    Assert.Equal(coins + award, u.coins);
                }
            }
        }

        [Fact]
        public void ActivityTierRewardIsClaimed()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToCheckIn(run);
                // The hand count is set before the activity list opens, so the first tier's
                // condition of one hand is already met when its figures are drawn.
                lock (run.Server.Game) u.hands = 1;
                ToActivities(run);
                // the first activity is redrawn when the op API's figures arrive
                Assert.True(run.WaitForScreen("hall", "累计牌局:1", 10), run.Screen());
                long coins = u.coins;
                run.Send("enter");
                Assert.True(run.WaitFor("领取成功", 10), run.Output);
                Eventually(() => u.coins == coins + 1000, "coins " + u.coins);
                // The first hands tier is marked claimed on the server, not only paid.
                Assert.Equal(1, u.opClaimed["hands"][0]);
            }
        }

        [Fact]
        public void LotteryShowsTheHandPaysItsAwardAndStopsAtTooFewCoins()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToCheckIn(run);
                ToActivities(run);
                // Grants one of item 2001, which the lottery consumes, as the final check that the
                // bag holds zero shows.
                lock (run.Server.Game) run.Server.Game.Grant(u, "2001|1");
                Thread.Sleep(500);
                run.Send("up");
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "欢迎来到全民抽奖", 20), run.Screen());
                Thread.Sleep(1500);
                run.Send("enter"); // the rules open by themselves on the first visits
                Thread.Sleep(800);
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "牌型", 20), run.Screen());
                // The hand type's name is cut from the girl's message between the first "'>" and
                // "</color>", then matched against Card.getCardType for types 1 to 10 to learn
                // which type the server drew.
                string msg = run.Screen().Split('\n').First(l => l.Contains("ui_girl_msg: "));
                int from = msg.IndexOf("'>") + 2;
                string name = msg.Substring(from, msg.IndexOf("</color>") - from);
                int type = Enumerable.Range(1, 10).First(t => Card.getCardType(t) == name);

                // Granting minus the current coins brings the balance to exactly 0, so the payout
                // checked at the end equals the balance then.
                lock (run.Server.Game) run.Server.Game.Grant(u, "coins|-" + u.coins);
                Assert.True(run.WaitForScreen("hall", "ui_coins/ui_coins: 0\n", 10), run.Screen());
                run.Send("enter"); // a 6th card costs more than the player has: the prompt, no request
                Thread.Sleep(500);
                run.Send("back"); // closes the prompt rather than asking to end the round
                Thread.Sleep(500);
                // The output holds no further draw request and the screen no confirm to end the
                // round, so the prompt was closed without either.
                Assert.DoesNotContain("继续抽奖", run.Output);
                Assert.DoesNotContain("您确定要结束本次抽奖吗", run.Screen());

                run.Send("right");
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "再来一局", 20), run.Screen());
                string award = (string)Config(run, "server.json")["lottery"][type.ToString()];
                // An award entry has the form kind|amount and only the amount is read; a type with
                // no entry in server.json pays nothing.
                long paid = award == null ? 0 : long.Parse(award.Split('|')[1]);
                Eventually(() => u.coins == paid, "coins " + u.coins + " for type " + type);
                Assert.Equal(0, u.bag[2001]);
            }
        }

        [Fact]
        public void FinishedTaskRewardIsClaimed()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                long coins = u.coins;
                lock (run.Server.Game)
                {
                    u.hands = 1;
                    // The hands are set and the tasks checked within one lock, so the check sees
                    // the new count and pushes the completion notice.
                    run.Server.Game.CheckTasks(u, 0, 0);
                }
                Assert.True(run.WaitForScreen("hall", "恭喜您完成任务:牌桌新手★", 10), run.Screen());
                Keys(run, "down,down,right,right,right,enter", "ui_Task(Clone)");
                Thread.Sleep(1000);
                // Enter on the first task claims it, and the window that opens shows its title,
                // condition and reward.
                string s = Keys(run, "enter", "contentText: 累计完成10局游戏");
                Assert.Contains("titleText: 牌桌新手★\n", s);
                Assert.Contains("金币x1000", s);
                Eventually(() => u.coins == coins + 1000, "coins " + u.coins);
                // Task 1 is recorded as claimed once on the server.
                Assert.Equal(1, u.claimed[1]);
            }
        }

        [Fact]
        public void MailAttachmentIsClaimedAndMailsDeleted()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                long coins = u.coins;
                // The welcome mail of a new account is the one opened; its first item shows an
                // attachment of 5000.
                Keys(run, "down,down,right,enter", "ui_title: 欢迎来到德州扑克");
                Thread.Sleep(1000);
                Keys(run, "enter", "ui_item_nums[0]: 5000");
                run.Send("enter");
                Eventually(() => u.coins == coins + 5000 && u.bag.GetValueOrDefault(2001) == 1, "coins " + u.coins);
                // Claiming empties the mail's first attachment slot on the server.
                Assert.Equal("", u.mails[0].grid_1);

                Thread.Sleep(2000); // a confirm opened at once after the claim lets its first Enter go by
                // The menu key asks to delete all read mails, which by now includes the claimed
                // welcome mail.
                Keys(run, "menu", "确认要删除所有已读邮件吗");
                Thread.Sleep(1000);
                run.Send("enter");
                // Both the server's list and the screen must be empty of the mail, so the player's
                // view updates as well as the server.
                Eventually(() => u.mails.Count == 0 && !run.Screen().Contains("ui_title: 欢迎来到德州扑克"), "mails " + u.mails.Count);

                // A mail sent by the server while the player is in the hall shows up in the open
                // list without a reload; Keys with no keys only waits for it.
                lock (run.Server.Game) run.Server.Game.SendMail(u, new GameServer.Mail { title = "好友赠送", content = "赠送给您金币" });
                Keys(run, "", "ui_title: 好友赠送");
                Keys(run, "enter", "navigator1/ui_content/ui_content: 赠送给您金币");
                // Right then Enter deletes this one mail from its content view.
                run.Send("right");
                run.Send("enter");
                Eventually(() => u.mails.Count == 0 && !run.Screen().Contains("好友赠送"), "mails " + u.mails.Count);
            }
        }

        [Fact]
        public void AwardPopupShowsTheHallsAwardAndClosesWithEnter()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                // The message goes straight down the player's open connection, with no request
                // from the player.
                lock (run.Server.Game) run.Server.Game.Online[u.uid].Send(4, 58, GameServer.Game.M("award", new List<object> { "coins|2000" }));
                string s = Keys(run, "", "ui_title: 新手引导奖励");
                Assert.Contains("Text: 金币2000\n", s);
                Thread.Sleep(1000);
                run.Send("enter");
                // Enter closes the popup, and its clone leaves the screen.
                Eventually(() => !run.Screen().Contains("ui_award(Clone)"), "closed");
            }
        }

        [Fact]
        public void TaskClaimableOnlyWhileStarsReachedExceedStarsClaimed()
        {
            // With the fourth argument above the fifth the task can be claimed; when they are
            // equal it cannot.
            Assert.True(new TaskItem(1, "", "", 1, 0, null, 3).canBegeted());
            Assert.False(new TaskItem(1, "", "", 1, 1, null, 3).canBegeted());
            // A task counts as completed only when its fourth argument reaches the seventh, here
            // 3.
            Assert.False(new TaskItem(1, "", "", 1, 1, null, 3).isCompleted());
            Assert.True(new TaskItem(1, "", "", 3, 3, null, 3).isCompleted());
            Assert.False(new TaskItem(1, "", "", 3, 3, null, 3).canBegeted());
        }

        [Fact]
        public void MailRepliesUpdateTheListTheViewHolds()
        {
            MailManager m = MailManager.getInstance();
            Hashtable Mail(int mid, int status, string grid) => new Hashtable { ["mid"] = mid, ["status"] = status, ["grid_1"] = grid, ["grid_2"] = "", ["grid_3"] = "" };
            // Mail 3 has status 0, which is enough for bHasNewMail to be true.
            m.init(new ArrayList { Mail(1, 1, ""), Mail(2, 1, "coins|5"), Mail(3, 0, "") });
            Assert.True(m.bHasNewMail);
            m.sortMail();
            // After sorting, mail ids come in descending order.
            Assert.Equal(new[] { 3, 2, 1 }, m.getMailList().Select(x => x.mid));
            MailItemInfo two = m.getMailList()[1];
            int[] got = null;
            // The listener is removed right after the event, so later events in this test reach no
            // listener.
            ulong h = m.addGetMailListener(ids => { got = ids; return true; });
            m.onMailSocketEvent(CMDType.SYSTEM, "48", "", new Hashtable { ["mids"] = new ArrayList { 2 } });
            m.removeGetMailListener(h);
            Assert.Equal(new[] { 2 }, got);
            // The mail object taken from the list before the event had its attachment cleared, so
            // a view that holds that object sees the change.
            Assert.Equal("", two.grid_1);
            m.onMailSocketEvent(CMDType.SYSTEM, "46", "", new Hashtable { ["mids"] = new ArrayList { 3 } });
            // Reading mail 3, the only one with status 0, leaves no new mail.
            Assert.False(m.bHasNewMail);
            m.onMailSocketEvent(CMDType.SYSTEM, "47", "", new Hashtable { ["mids"] = new ArrayList { 1, 2 } });
            // Removing mails 1 and 2 leaves only mail 3 in the list.
            Assert.Equal(new[] { 3 }, m.getMailList().Select(x => x.mid));
        }
    }
}
