using System.Linq;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstSceneLoadsAndAsksTheServerForItsStatus()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("cleanUpdateCache", 30), run.Output);
                Assert.StartsWith("--- screen init ", run.Screen());
            }
        }

        // Start to the hall: guest chosen on the login screen, the server's new account, its coins and nick in the hall.
        [Fact]
        public void GuestLoginReachesTheHallWithTheServersCoins()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("GeneralSDK showLoginView", 40), run.Output);
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_coins", 40), run.Output);
                GameServer.User u;
                lock (run.Server.Game) u = run.Server.Game.Store.users.Values.Single();
                Assert.True(run.WaitForScreen("hall", "ui_coins: " + u.coins + "\n", 10), run.Screen());
                Assert.Contains("ui_nick: " + u.nick + "\n", run.Screen());
            }
        }
    }
}
