using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        const string Phone = "13800138000";

        // Keys that move a cursor on a full grid of cols columns from index from to index to, then OK.
        static IEnumerable<string> Go(ref int from, int to, int cols)
        {
            List<string> keys = new List<string>();
            for (int r = from / cols; r != to / cols; r += r < to / cols ? 1 : -1) keys.Add(r < to / cols ? "down" : "up");
            for (int c = from % cols; c != to % cols; c += c < to % cols ? 1 : -1) keys.Add(c < to % cols ? "right" : "left");
            keys.Add("enter");
            from = to;
            return keys;
        }

        // Types digits on the login keypad (5 columns: 1-9 in the first three, 0 at 8) and closes it with the key at 4.
        static void LoginPad(GameRun run, string digits)
        {
            int at = 0;
            foreach (char d in digits)
                foreach (string k in Go(ref at, d == '0' ? 8 : (d - '1') / 3 * 5 + (d - '1') % 3, 5)) run.Send(k);
            foreach (string k in Go(ref at, 4, 5)) run.Send(k);
        }

        static string Code(GameRun run)
        {
            for (int i = 0; i < 100 && run.Server.SmsCode(Phone) == null; i++) System.Threading.Thread.Sleep(100);
            return run.Server.SmsCode(Phone);
        }

        static GameServer.User UserOf(GameRun run)
        {
            lock (run.Server.Game) return run.Server.Game.Store.users.Values.Single(u => u.mobile == Phone);
        }

        // Account, phone and the SMS code on the keypad, OK: the server's mobile account plays; the next start logs in by itself.
        [Fact]
        public void PhoneLoginWithSmsCodeAndAgainOnTheNextStart()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("GeneralSDK showLoginView", 40), run.Output);
                run.Send("right");
                run.Send("enter");
                run.Send("enter");
                LoginPad(run, Phone.Substring(1));
                foreach (string k in new[] { "down", "left", "enter" }) run.Send(k);
                string code = Code(run);
                Assert.NotNull(code);
                Assert.True(run.WaitForScreen("login", "获取验证码(", 10), run.Screen());
                run.Send("up");
                run.Send("enter");
                LoginPad(run, code);
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_nick: " + UserOf(run).nick, 30), run.Output);
                run.Send("quit");
                Assert.True(run.Exited(10));
                using (GameRun again = new GameRun(dir: run.Dir, server: run.Server))
                    Assert.True(again.WaitForScreen("hall", "ui_nick: " + UserOf(run).nick, 60), again.Output);
            }
        }
    }
}
