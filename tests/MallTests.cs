using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests
{
    public class MallTests
    {
        // Signs in as a new guest and clears what the hall puts up at the first start (guide prompt, check-in,
        // activities), leaving the cursor on the hall menu's first entry. Returns the player's server record.
        internal static GameServer.User ToHall(GameRun run)
        {
            Assert.True(run.WaitFor("showLoginView", 60), run.Output);
            Thread.Sleep(1500);
            run.Send("enter");
            Assert.True(run.WaitFor("hall scene start", 60), run.Output);
            for (int i = 0; i < 40 && !run.Output.Contains("hide ActivityView"); i++)
            {
                Thread.Sleep(1000);
                string s = run.Screen();
                if (s.Contains("ui_CheckInView")) run.Send(s.Contains("ui_award_items") ? "back" : "enter");
                else if (s.Contains("ui_activity(Clone)") || (s.StartsWith("--- screen hall") && !run.Output.Contains("新手引导提示"))) run.Send("back");
                else if (s.Contains("ui_dialog(Clone)")) run.Send("enter");
            }
            Assert.Contains("hide ActivityView", run.Output);
            Thread.Sleep(500);
            lock (run.Server.Game) return run.Server.Game.Store.users.Values.Single();
        }

        // Presses the keys and waits until the screen shows text.
        internal static string Keys(GameRun run, string keys, string text, double seconds = 20)
        {
            foreach (string k in keys.Split(',', StringSplitOptions.RemoveEmptyEntries)) run.Send(k);
            Assert.True(run.WaitForScreen("hall", text, seconds), run.Screen() + run.Output);
            return run.Screen();
        }

        [Fact]
        public void MallPurchaseEndsUnpaidWithCoinsUnchanged()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                long coins = u.coins;
                Keys(run, "down,down,left,enter,wait 2,enter", "ui_cost: 6元");
                run.Send("enter");
                Assert.True(run.WaitFor("PayCenter onJavaCallback:failed"), run.Output);
                Assert.Contains("coins6 600", run.Output);
                Keys(run, "", "ui_coins: " + coins);
                Assert.Equal(coins, u.coins);
                Assert.Empty(u.charges);
            }
        }

        [Fact]
        public void PaidOrderAddsTheCoinsTheServerReports()
        {
            using (GameRun run = new GameRun(setup: s => s.Billing = (uid, point) => point == "coins10"))
            {
                GameServer.User u = ToHall(run);
                long coins = u.coins;
                Keys(run, "down,down,left,enter,wait 2,enter", "ui_cost: 10元");
                run.Send("right");
                run.Send("enter");
                Assert.True(run.WaitFor("PayCenter onJavaCallback:success"), run.Output);
                Keys(run, "", "ui_coins: " + (coins + 100000));
                Assert.Equal(10, u.vipExp);
            }
        }

        [Fact]
        public void ChargeListShowsTheServersRecords()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                Assert.True(run.Server.Charge(u.uid, "coins30"));
                string s = Keys(run, "down,down,left,enter,wait 2,menu", "33万金币");
                Assert.Contains("30元", s);
                Assert.Contains("getChargeList res:{\"ret\":0", run.Output);
            }
        }

        [Fact]
        public void QuickPayIsOfferedWhenCoinsRunShort()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                lock (run.Server.Game) { u.coins = 1000; run.Server.Game.Refresh(u, "coins"); }
                string s = Keys(run, "enter", "ui_quickPay(Clone)");
                Assert.Contains("6元", s);
                Assert.Contains("30元", s);
                run.Send("back");
                Assert.True(run.WaitForScreen("hall", "ui_coins: 1000"));
                Assert.DoesNotContain("ui_quickPay(Clone)", run.Screen());
            }
        }

        [Fact]
        public void VipLevelComesFromVipExp()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                lock (run.Server.Game)
                {
                    u.vipExp = 600;
                    u.vipExpire = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10 * 86400;
                    run.Server.Game.Refresh(u, "vipExp", "vipExpire");
                }
                string s = Keys(run, "down,down,right,right,right,right,right,right,enter", "ui_cur_level: V2");
                Assert.Contains("ui_next_level: V3", s);
            }
        }

        [Fact]
        public void BonusExchangeIsAnswered()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                long coins = u.coins;
                Keys(run, "down,down,right,right,right,right,right,enter", "1万金币");
                run.Send("enter");
                Keys(run, "", "确定花费10常客点数");
                run.Send("enter");
                Keys(run, "", "成功兑换1万金币");
                Assert.Equal(40, u.bonus);
                Assert.Equal(coins + 10000, u.coins);
            }
        }
    }
}
