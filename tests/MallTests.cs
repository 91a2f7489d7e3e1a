/*
 * End-to-end tests of the mall, quick pay, VIP and exchange flows, which drive a running game
 * through GameRun by sending key names, wait for text on the hall screen or in the output, and
 * then check the server's User record. ToHall and Keys are shared helpers that the other test
 * classes reuse. Server-side fields are changed under a lock on run.Server.Game, with Refresh
 * naming the changed fields when the open hall must show them. MallRuleTests skips the key flows:
 * it writes private PConfigs fields by reflection and calls the rules directly.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests
{
    public class MallTests
    {
        /// <summary>
        /// Returns the server's User record for the account the run logs into, so tests can compare
        /// the screen with the server's numbers.
        /// </summary>
        internal static GameServer.User ToHall(GameRun run) => run.ToHall();

        // Presses the keys and waits until the screen shows text.
        internal static string Keys(GameRun run, string keys, string text, double seconds = 20)
        {
            // Keys are split on commas and empty entries are dropped, so an empty string sends
            // nothing and only waits; entries such as "wait 2" or "type ..." go to Send as they
            // stand.
            foreach (string k in keys.Split(',', StringSplitOptions.RemoveEmptyEntries)) run.Send(k);
            // On a timeout the failure message carries the current screen and the whole output.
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
                // The test expects the 6元 payment callback to fail here, unlike the next test,
                // whose Billing hook accepts coins10.
                Keys(run, "down,down,left,enter,wait 2,enter", "ui_cost: 6元");
                run.Send("enter");
                Assert.True(run.WaitFor("PayCenter onJavaCallback:failed"), run.Output);
                // The charge point and its figure appear in the output even though the payment
                // fails.
                Assert.Contains("coins6 600", run.Output);
                Keys(run, "", "ui_coins: " + coins);
                Assert.Equal(coins, u.coins);
                // A failed payment must leave no charge record on the server.
                Assert.Empty(u.charges);
            }
        }

        [Fact]
        public void PaidOrderAddsTheCoinsTheServerReports()
        {
            // Billing accepts a payment only when the charge point is "coins10", so only that
            // order succeeds.
            using (GameRun run = new GameRun(setup: s => s.Billing = (uid, point) => point == "coins10"))
            {
                GameServer.User u = ToHall(run);
                long coins = u.coins;
                Keys(run, "down,down,left,enter,wait 2,enter", "ui_cost: 10元");
                run.Send("right");
                run.Send("enter");
                Assert.True(run.WaitFor("PayCenter onJavaCallback:success"), run.Output);
                // The hall total must rise by exactly the 100000 coins the server adds for
                // coins10, and the server's vipExp rises by 10.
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
                // The charge is recorded on the server before the list opens, so the list can only
                // show it by asking the server.
                Assert.True(run.Server.Charge(u.uid, "coins30"));
                string s = Keys(run, "down,down,left,enter,wait 2,menu", "33万金币");
                Assert.Contains("30元", s);
                // The game logs the server's getChargeList reply, and its ret must be 0.
                Assert.Contains("getChargeList res:{\"ret\":0", run.Output);
            }
        }

        [Fact]
        public void QuickPayIsOfferedWhenCoinsRunShort()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                // Coins are lowered to 1000 and pushed with Refresh, so the hall's enter key meets
                // a short wallet and opens quick pay.
                lock (run.Server.Game) { u.coins = 1000; run.Server.Game.Refresh(u, "coins"); }
                string s = Keys(run, "enter", "ui_quickPay(Clone)");
                Assert.Contains("6元", s);
                Assert.Contains("30元", s);
                run.Send("back");
                // Back closes quick pay and leaves the coins at 1000.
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
                    // Expiry is set 10 days ahead (10 × 86400 seconds) so the VIP status counts as
                    // current.
                    u.vipExpire = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10 * 86400;
                    run.Server.Game.Refresh(u, "vipExp", "vipExpire");
                }
                string s = Keys(run, "down,down,right,right,right,right,right,right,enter", "ui_cur_level: V2");
                Assert.Contains("ui_next_level: V3", s);
                Keys(run, "wait 1,enter", "ui_cost: 6元");
            }
        }

        [Fact]
        public void VipReliefIsClaimedWhenItsWindowCloses()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = ToHall(run);
                // No Refresh is sent here; the values reach the game only when the hall starts
                // again after the logout below.
                lock (run.Server.Game) { u.coins = 500; u.vipExp = 100; u.vipExpire = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400; }
                // Out to the login scene and back, so the hall starts again with these values.
                Keys(run, "down,down,enter,wait 1,down,enter", "你确定要注销当前账号吗");
                run.Send("enter");
                // Later waits only search output written after this point, so an earlier login
                // line cannot match.
                int from = run.Output.Length;
                Assert.True(run.WaitFor("showLoginView", 30, from), run.Output);
                Thread.Sleep(1500);
                run.Send("enter");
                Assert.True(run.WaitFor("showReliefWindows", 30, from), run.Output.Substring(from));
                // Back is pressed once a second, at most 10 times, to close what the hall opens
                // until the server's coins leave 500; the relief then makes them 5500.
                for (int i = 0; i < 10 && u.coins == 500; i++)
                {
                    run.Send("back");
                    Thread.Sleep(1000);
                }
                Keys(run, "", "ui_coins: 5500");
                Assert.Equal(5500, u.coins);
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
                // Spending 10 points must leave the server's bonus at 40 and add 10000 coins.
                Assert.Equal(40, u.bonus);
                Assert.Equal(coins + 10000, u.coins);
            }
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Sharing the "engine" collection keeps xUnit from running these tests in parallel with the
    /// other classes that touch the same game statics.
    /// </summary>
    [Collection("engine")]
    public class MallRuleTests
    {
        /// <summary>
        /// Writes a private instance field of the PConfigs singleton by reflection; a wrong field
        /// name makes GetField return null and the call throw.
        /// </summary>
        static void Set(string field, object value)
        {
            typeof(PConfigs).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(PConfigs.getInstance(), value);
        }

        [Fact]
        public void VipLevelIsTheCountOfThresholdsReached()
        {
            // With thresholds 100, 500 and 1000, the level is the number of thresholds the exp has
            // reached: 99 gives 0, 100 gives 1, 999 gives 2 and 5000 gives 3.
            Set("_vipExpConfig", new[] { 100, 500, 1000 });
            Assert.Equal(0, Util.getVipLevelFromExp(99));
            Assert.Equal(1, Util.getVipLevelFromExp(100));
            Assert.Equal(2, Util.getVipLevelFromExp(999));
            Assert.Equal(3, Util.getVipLevelFromExp(5000));
        }

        [Fact]
        public void QuickPayIsRefusedWithoutItsOffers()
        {
            System.Collections.Hashtable bar = new System.Collections.Hashtable { { "enable", true }, { "coins", 60000L }, { "name", "6万金币" },
                { "cost", "6元" }, { "index", 0 }, { "chargingPoint", "coins6" }, { "doubleChargingPoint", "coins6d" } };
            Set("_mall98Config", new System.Collections.Hashtable { { 600, bar } });
            // The flag is reset to null before each call, so Assert.False also fails if the
            // callback never runs.
            bool? offered = null;
            // "double" is required; an rmb without an enabled bar entry offers nothing.
            foreach (string cfg in new[] { "[[{\"rmb\":600}]]", "[[{\"rmb\":1000,\"double\":false}]]" })
            {
                // The first config has rmb 600, which has an enabled bar entry, but no "double";
                // the second has "double" but rmb 1000, which has no bar entry.
                Set("_quickPayConfig", LitJson.JsonMapper.ToObject(cfg));
                offered = null;
                com.garvenix.texas.ui.entity.QuickPayView.show(com.garvenix.texas.ui.entity.QuickPayView.OnWhere.LEISURE0, ok => offered = ok);
                Assert.False(offered);
            }
        }
    }
}
