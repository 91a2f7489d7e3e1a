using System;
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

        // Types on a keypad (just opened: its cursor is at 0): digits 1-9 in the first three columns, '<' deletes (index 3), '0'
        // and closing ('.') sit in the last column(s): the login pad has 5 columns, the register pad 4.
        static int at;

        static void Pad(GameRun run, string keys, int cols, bool opened = true)
        {
            if (opened) at = 0;
            foreach (char d in keys)
            {
                int to = d == '<' ? 3 : d == '0' ? (cols == 5 ? 8 : 7) : d == '.' ? (cols == 5 ? 4 : 11) : (d - '1') / 3 * cols + (d - '1') % 3;
                foreach (string k in Go(ref at, to, cols)) run.Send(k);
            }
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

        // Account, phone and the SMS code on the keypad, OK: the server's mobile account plays, and logs in again after a lost
        // connection; the next start logs in by itself.
        [Fact]
        public void PhoneLoginWithSmsCodeAndAgainOnTheNextStart()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("GeneralSDK showLoginView", 40), run.Output);
                run.Send("right");
                run.Send("enter");
                run.Send("enter");
                Pad(run, Phone.Substring(1) + ".", 5);
                foreach (string k in new[] { "down", "left", "enter" }) run.Send(k);
                string code = Code(run);
                Assert.NotNull(code);
                run.Send("up");
                run.Send("enter");
                Pad(run, code + ".", 5);
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_nick: ", 30), run.Output);
                Assert.Contains("ui_nick: " + UserOf(run).nick + "\n", run.Screen());
                run.ResetInTheHall(UserOf(run));
                run.Send("quit");
                Assert.True(run.Exited(10));
                using (GameRun again = new GameRun(dir: run.Dir, server: run.Server))
                    Assert.True(again.WaitForScreen("hall", "ui_nick: " + UserOf(run).nick, 60), again.Output);
            }
        }

        // The register view checks each field as it is typed (phone, code length, simple, short and mismatched
        // passwords), then registers with the server's code and logs in.
        [Fact]
        public void RegistrationChecksItsInputsThenRegistersAndLogsIn()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("GeneralSDK showLoginView", 40), run.Output);
                foreach (string k in new[] { "right", "enter", "down", "down", "right", "enter", "enter" }) run.Send(k);
                Pad(run, "1", 4);
                Assert.True(run.WaitForScreen("login", "手机号码错误!", 10), run.Screen());
                Pad(run, Phone.Substring(1) + ".", 4, false);
                Assert.DoesNotContain("手机号码错误!", run.Screen());
                foreach (string k in new[] { "down", "enter" }) run.Send(k);
                string code = Code(run);
                Assert.NotNull(code);
                foreach (string k in new[] { "right", "enter" }) run.Send(k);
                Pad(run, code.Substring(0, 3), 4);
                Assert.Contains("验证码位数错误", run.Screen());
                Pad(run, code.Substring(3) + ".", 4, false);
                Assert.DoesNotContain("验证码位数错误", run.Screen());
                foreach (string k in new[] { "down", "enter" }) run.Send(k);
                Pad(run, "5", 4);
                Assert.Contains("密码需6位数字", run.Screen());
                Pad(run, "55", 4, false);
                Assert.Contains("密码过于简单", run.Screen());
                Pad(run, "<<80246.", 4, false);
                foreach (string k in new[] { "down", "enter" }) run.Send(k);
                Pad(run, "580247", 4);
                Assert.Contains("密码不一至", run.Screen());
                Pad(run, "<6.", 4, false);
                string screen = run.Screen();
                foreach (string e in new[] { "密码不一至", "密码过于简单", "密码需6位数字" }) Assert.DoesNotContain(e, screen);
                foreach (string k in new[] { "down", "enter" }) run.Send(k);
                Assert.True(run.WaitForScreen("login", "注册成功!", 10), run.Output);
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_nick: ", 30), run.Output);
                Assert.Contains("ui_nick: " + UserOf(run).nick + "\n", run.Screen());
                lock (run.Server.Game) Assert.Equal("580246", run.Server.Game.Store.acc.Values.Single(a => a.phone == Phone).pw);
            }
        }

        // On a channel with its own sign-in, the account button signs in through the box's SDK, whose answer reaches the
        // SDK class's private handler; the game fetches that user's password and logs in with it.
        [Theory]
        [InlineData("ALiYun", "onGetUserInfoSuccess")]
        [InlineData("xiaomi", "onGetXiaoMiUid")]
        [InlineData("letv", "onLoginLetvSucess")]
        public void ChannelSignInLogsInTheSdksUser(string channel, string handler)
        {
            using (GameRun run = new GameRun(config: c => c.Replace("\"channel\": \"garvenix\"", "\"channel\": \"" + channel + "\"")))
            {
                Assert.True(run.WaitFor("SDK showLoginView", 40), run.Output);
                run.Send("right");
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_nick: ", 30), run.Output);
                Assert.Contains("call func:" + handler + " ", run.Output);
                Assert.Contains("device0:" + channel + "|", run.Output);
                lock (run.Server.Game) Assert.Equal("device", run.Server.Game.Store.acc.Values.Single().type);
            }
        }

        // A refused password (the server changed it; the game still holds the old one) shows the failure dialog, and
        // OK returns to the guest/account view.
        [Fact]
        public void RefusedPasswordShowsTheFailureDialogAndReturnsToTheView()
        {
            Func<string, string> letv = c => c.Replace("\"channel\": \"garvenix\"", "\"channel\": \"letv\"");
            using (GameRun run = new GameRun(config: letv))
            {
                Assert.True(run.WaitFor("SDK showLoginView", 40), run.Output);
                run.Send("right");
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_nick: ", 30), run.Output);
                run.Send("quit");
                Assert.True(run.Exited(10));
                lock (run.Server.Game) run.Server.Game.Store.acc.Values.Single().pw = "000000";
                using (GameRun again = new GameRun(config: letv, dir: run.Dir, server: run.Server))
                {
                    Assert.True(again.WaitForScreen("login", "登录失败\\n密码错误", 60), again.Output);
                    again.Send("enter");
                    Assert.True(again.WaitFor("登录失败 ok!1", 10), again.Output);
                    Assert.DoesNotContain("登录失败", again.Screen());
                }
            }
        }

        // The account calls post their forms through the box's proxy; a value with a space, '+' and Chinese arrives whole.
        [Fact]
        public void ProxyPostSendsTheFormsValuesWhole()
        {
            GameServer.Server server = new GameServer.Server();
            server.Start(0, 0, System.IO.Directory.CreateTempSubdirectory("texas-").FullName);
            System.Threading.ManualResetEventSlim done = new System.Threading.ManualResetEventSlim();
            com.garvenix.texas.net.HttpWebRequestProxy.postWithProxy("http://texas-server.texas-games.example/reg",
                new Dictionary<string, string> { { "a", "游客 1+1" }, { "t", "device" } }, r => done.Set(), "127.0.0.1", server.HttpPort);
            Assert.True(done.Wait(10000));
            lock (server.Game) Assert.Equal("游客 1+1", server.Game.Store.acc.Keys.Single());
            server.Stop();
        }
    }
}
