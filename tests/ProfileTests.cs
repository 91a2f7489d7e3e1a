/*
 * Profile, bag, gift and ranking tests that drive the game with MallTests' helpers and then
 * compare what the hall or profile shows with the server's User fields. Two tests restart the game
 * on the same data directory, and one also reuses the same server, to check that a setting or
 * avatar is read back at the next start. The Keypad helper turns a digit string into cursor moves
 * on the profile's on-screen keypad.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace Tests
{
    public class ProfileTests
    {
        [Fact]
        public void NickChangeIsShownAfterTheReply()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = MallTests.ToHall(run);
                // Opening the profile must show the current server nick in its input field.
                MallTests.Keys(run, "down,down,enter", "ui_person(Clone)/nickInputField/nickInputField: " + u.nick);
                // Thirteen characters go past the 12-character limit, so the game must refuse them
                // and show the length warning.
                MallTests.Keys(run, "wait 1,right,enter,wait 1,type 一二三四五六七八九十一二三", "昵称需为1-12个字");
                // The key after an edit is dropped (it stands for the key that ended the edit).
                string s = MallTests.Keys(run, "enter,enter,wait 1,type 牌友甲", "ui_nick/ui_nick: 牌友甲");
                Assert.Contains("nickInputField: 牌友甲", s);
                // The server's record must hold the new nick, not only the screen.
                Assert.Equal("牌友甲", u.nick);
            }
        }

        [Fact]
        public void MusicSwitchIsSavedAndReadBackAtTheNextStart()
        {
            // The data directory is kept so the second run starts from the files the first one
            // saved.
            string dir;
            using (GameRun run = new GameRun())
            {
                dir = run.Dir;
                MallTests.ToHall(run);
                MallTests.Keys(run, "down,down,enter", "ui_person(Clone)");
                // Output before this point is ignored, so only the log line written by this switch
                // can match.
                int from = run.Output.Length;
                foreach (string k in new[] { "wait 1", "down", "right", "enter" }) run.Send(k);
                Assert.True(run.WaitFor("=======>:False", 10, from), run.Output.Substring(from));
            }
            // A new run on the same directory must print the saved value when the profile opens.
            using (GameRun run = new GameRun(dir: dir))
            {
                MallTests.ToHall(run);
                int from = run.Output.Length;
                MallTests.Keys(run, "down,down,enter", "ui_person(Clone)");
                Assert.True(run.WaitFor("False\nTrue\nTrue\nTrue", 10, from), run.Output.Substring(from));
            }
        }

        // Types digits on the profile's on-screen keypad (rows 123⌫ 4560 789✕, cursor from the first key), then closes it.
        static void Keypad(GameRun run, string digits)
        {
            // The cursor starts on key '1', index 0, in a grid four keys wide.
            int at = 0;
            foreach (char c in digits + "x")
            {
                // Digits 1 to 9 fill three columns per row: '5' gives 4/3*4 + 4%3 = 5 (row 1,
                // column 1) and '9' gives 8/3*4 + 8%3 = 10; '0' is index 7 and the closing 'x' is
                // index 11.
                int to = c == 'x' ? 11 : c == '0' ? 7 : (c - '1') / 3 * 4 + (c - '1') % 3;
                // Only one of the vertical loops runs for each key, so moving rows first and
                // columns second reaches any key.
                for (; at / 4 < to / 4; at += 4) run.Send("down");
                for (; at % 4 < to % 4; at++) run.Send("right");
                for (; at % 4 > to % 4; at--) run.Send("left");
                for (; at / 4 > to / 4; at -= 4) run.Send("up");
                run.Send("enter");
            }
        }

        [Fact]
        public void BoundPhoneIsShownAfterBinding()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = MallTests.ToHall(run);
                MallTests.Keys(run, "down,down,enter", "ui_person(Clone)");
                MallTests.Keys(run, "wait 1,down,down,right,enter,wait 1,enter", "获取验证码");
                Keypad(run, "13800138000");
                run.Send("down");
                run.Send("enter");
                // Polls up to 50 × 200 ms, that is 10 s, until the server has issued a code for
                // this number.
                for (int i = 0; i < 50 && run.Server.SmsCode("13800138000") == null; i++) Thread.Sleep(200);
                run.Send("right");
                run.Send("enter");
                // The code the server issued is typed back on the same keypad.
                Keypad(run, run.Server.SmsCode("13800138000"));
                string s = MallTests.Keys(run, "down,down,down,enter", "手机号码：13800138000");
                // Binding must be stored on the server, not only shown.
                Assert.Equal("13800138000", u.mobile);
                // Log out of the bound phone account: the login view stays up, and the guest button logs in again.
                int from = run.Output.Length;
                MallTests.Keys(run, "left,up,enter", "你确定要注销当前账号吗");
                run.Send("enter");
                Assert.True(run.WaitFor("showLoginView", 30, from), run.Output.Substring(from));
                Thread.Sleep(3000);
                // Three seconds after the logout the login screen must still be the one shown.
                Assert.StartsWith("--- screen login ", run.Screen());
                run.Send("left");
                run.Send("enter");
                // The guest button must bring back the hall with the same account's nick.
                Assert.True(run.WaitForScreen("hall", "ui_nick: " + u.nick, 30), run.Output.Substring(from));
            }
        }

        // The picker's heads sit five a row: OK on the fourth sends a-3, which the profile and the hall show, and the
        // next start too; a VIP head above the player's level asks to go to the mall. The lower advert tile runs its event.
        [Fact]
        public void AvatarChosenIsShownInTheProfileAndTheHall()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = MallTests.ToHall(run);
                MallTests.Keys(run, "down,down,enter", "ui_person(Clone)");
                string s = MallTests.Keys(run, "wait 1,enter,wait 1,right,right,right,enter", "avatarImage/avatarImage: [a-3]");
                Assert.Contains("HallScene/ui_avatar/ui_avatar: [a-3]", s);
                Assert.Equal("a-3", u.avatar);
                MallTests.Keys(run, "down,down,down,down,enter", "此头像需要VIP等级4，是否前往商城充值？");
                int from = run.Output.Length;
                // Two backs close the dialog and the picker, and three downs reach the lower
                // advert tile.
                foreach (string k in new[] { "back", "wait 1", "back", "down", "down", "down", "enter" }) run.Send(k);
                Assert.True(run.WaitFor("OnClick:personDown toLotteryView", 10, from), run.Output.Substring(from));
                run.Send("quit");
                // The game is quit before the restart, so the second run reads what the first one
                // saved.
                Assert.True(run.Exited(10));
                // Passing the same server keeps the account and its avatar for the second start.
                using (GameRun again = new GameRun(dir: run.Dir, server: run.Server))
                    Assert.True(again.WaitForScreen("hall", "HallScene/ui_avatar/ui_avatar: [a-3]", 60), again.Output);
            }
        }

        [Fact]
        public void ItemUsedLowersItsCount()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = MallTests.ToHall(run);
                long coins = u.coins;
                // Grants two of item 1001 through the server while holding its lock.
                lock (run.Server.Game) run.Server.Game.Grant(u, "1001|2");
                MallTests.Keys(run, "down,down,right,right,enter", "itemNum: 2");
                MallTests.Keys(run, "wait 1,right,right", "itemName: 金币礼包");
                run.Send("enter");
                run.Send("enter");
                string s = MallTests.Keys(run, "", "itemNum: 1");
                // One use must leave one item in the server's bag.
                Assert.Equal(1, u.bag[1001]);
                // Using the item must add 5000 coins to the hall total.
                Assert.True(run.WaitForScreen("hall", "ui_coins: " + (coins + 5000)), run.Screen());
            }
        }

        [Fact]
        public void HornBroadcastIsSentAndAnswered()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = MallTests.ToHall(run);
                long coins = u.coins;
                MallTests.Keys(run, "down,down,right,right,enter", "itemName: 小喇叭");
                MallTests.Keys(run, "wait 1,enter,enter,wait 1,type 大家好,down,enter", "发送成功:大家好");
                // Sending the broadcast must take 10000 coins from the server's wallet.
                Assert.Equal(coins - 10000, u.coins);
            }
        }

        [Fact]
        public void GiftIsSentAndAnswered()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = MallTests.ToHall(run);
                long coins = u.coins, to;
                // A second account is created on the server to be the gift's receiver; its uid is
                // typed into the gift form.
                lock (run.Server.Game) to = run.Server.Game.NewAcc("friend", "123456", "device").uid;
                MallTests.Keys(run, "down,down,right,right,enter", "itemName: 小喇叭");
                // The amount typed is 1, and the confirmation shows it as 1万 chips.
                MallTests.Keys(run, "wait 1,right,enter,enter,wait 1,type " + to + ",down,enter,wait 1,type 1,down,enter", "确认赠送1万筹码给[" + to + "]吗");
                MallTests.Keys(run, "enter", "赠送成功");
                Assert.Equal(coins - 10000, u.coins);
                // The receiver must get a mail whose grid_1 carries the 10000 coins.
                lock (run.Server.Game) Assert.Contains(run.Server.Game.Store.users[to].mails, m => m.grid_1 == "coins|10000");
            }
        }

        [Fact]
        public void RankingListsAreShownByKind()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.User u = MallTests.ToHall(run);
                // Values are set on the server without Refresh, so the list can only show them by
                // fetching them when it opens.
                lock (run.Server.Game) { u.bean = 777; u.coins = 5555; }
                string s = MallTests.Keys(run, "down,down,right,right,right,right,enter", "5555");
                Assert.Contains(u.nick, s);
                // Down switches to the list that shows the bean count.
                s = MallTests.Keys(run, "down", "777");
            }
        }
    }
}
