/*
 * Start-up tests in two groups: StartTests runs the whole game against the test server, covering
 * the first scene, guest login, hot update, quitting, a dropped connection and a changed guest
 * password, and checks the screen, the log and the server's store. StartRuleTests, in the shared
 * "engine" collection, calls the network and scene code in-process: it frames messages by hand
 * over a TcpListener, checks that PConfigs.setVersion only accepts newer versions, and checks how
 * a queued reply reaches the current scene. Its tests reset statics such as PConfigs.SOCKET_IP,
 * the proxy field and the DataGlobal queue before use.
 */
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
                // The first scene logs cleanUpdateCache, and the screen dump is headed by the init
                // scene.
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
                // Waiting for ui_coins first and then for the exact amount allows for the hall
                // showing coins before the server's figure arrives.
                Assert.True(run.WaitForScreen("hall", "ui_coins", 40), run.Output);
                GameServer.User u;
                // Exactly one account must exist after a single guest login, so Single also checks
                // that no second account was made.
                lock (run.Server.Game) u = run.Server.Game.Store.users.Values.Single();
                // The trailing newline stops a longer number that begins with the same digits from
                // matching.
                Assert.True(run.WaitForScreen("hall", "ui_coins: " + u.coins + "\n", 10), run.Screen());
                Assert.Contains("ui_nick: " + u.nick + "\n", run.Screen());
            }
        }

        // The server offers a hot update: its files land in the persistent folder before the login screen, also when
        // its version only adds a part to the installed one.
        [Theory]
        [InlineData("1.0.1.1")]
        [InlineData("1.0.0.2016012001.1")]
        public void HotUpdateDownloadsTheServersFiles(string version)
        {
            using (GameRun run = new GameRun(setup: s => s.Update = true))
            {
                // The update version is written into the server's config under its lock; both
                // cases must end with the files installed.
                lock (run.Server.Game) run.Server.Game.Cfg["updateVersion"] = version;
                Assert.True(run.WaitFor("GeneralSDK showLoginView", 40), run.Output);
                // A COMPLETE line in the output marks the finished download.
                Assert.Contains("COMPLETE ", run.Output);
                string file = System.IO.Path.Combine("Resources", "hotupdate.txt");
                // The downloaded file under the run's player folder must match the server's copy
                // in its update folder byte for byte as text.
                Assert.Equal(System.IO.File.ReadAllText(System.IO.Path.Combine(run.Server.FilesDir, "update", file)),
                    System.IO.File.ReadAllText(System.IO.Path.Combine(run.Dir, "player", file)));
            }
        }

        // Back twice in the first scene quits; in the login scene Back asks, and OK quits.
        [Fact]
        public void BackQuitsTheGame()
        {
            using (GameRun run = new GameRun())
            {
                // The first back presses are sent only after the logos have shown and two more
                // seconds have passed.
                Assert.True(run.WaitFor("showLogos", 30), run.Output);
                run.Send("wait 2");
                run.Send("back");
                run.Send("back");
                // Two backs in the first scene end the process within 10 s.
                Assert.True(run.Exited(10), run.Output);
            }
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("GeneralSDK showLoginView", 40), run.Output);
                run.Send("back");
                // In the login scene one Back only opens the exit dialog, and the OK that follows
                // ends the game.
                Assert.True(run.WaitForScreen("login", "确认退出？", 10), run.Output);
                run.Send("enter");
                Assert.True(run.Exited(10), run.Output);
            }
        }

        // The connection drops on the login screen: the next request finds it gone, the game says so, connects again
        // and the guest login then reaches the hall.
        [Fact]
        public void LostConnectionOnTheLoginScreenReconnects()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("GeneralSDK showLoginView", 40), run.Output);
                // Closing every open connection of the run drops the link while the login view is
                // up.
                foreach (System.Net.Sockets.TcpClient c in run.OpenConnections()) c.Close();
                run.Send("enter");
                Assert.True(run.WaitForScreen("login", "网络异常，请重新登录", 20), run.Output);
                // The first OK closes the network error dialog and the second logs in as a guest.
                run.Send("enter");
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_coins: ", 30), run.Output);
            }
        }

        // The server no longer takes the guest's saved password: the game fetches it again for the same account.
        [Fact]
        public void GuestWhosePasswordChangedLogsInAgain()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("GeneralSDK showLoginView", 40), run.Output);
                run.Send("enter");
                Assert.True(run.WaitForScreen("hall", "ui_coins: ", 40), run.Output);
                run.Send("quit");
                Assert.True(run.Exited(10));
                // Changing the only stored account's password makes the saved guest password wrong
                // for the next start.
                lock (run.Server.Game) run.Server.Game.Store.acc.Values.Single().pw = "000000";
                using (GameRun again = new GameRun(dir: run.Dir, server: run.Server))
                {
                    // The game logs the failed login, then logs in again.
                    Assert.True(again.WaitFor("GeneralSDK onLogoutFailure", 40), again.Output);
                    Assert.True(again.WaitForScreen("hall", "ui_coins: ", 30), again.Output);
                    // The later login must reuse the same account instead of creating a second
                    // one.
                    lock (run.Server.Game) Assert.Single(run.Server.Game.Store.users);
                }
            }
        }
    }
}

namespace Tests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Threading;
    using com.garvenix.texas.net;
    using com.garvenix.texas.ui.scene;
    using UnityEngine;
    using Xunit;
    using ServerPack = GameServer.MsgPack;

    [Collection("engine")]
    public class StartRuleTests
    {
        /// <summary>
        /// Builds a server frame: a 2-byte big-endian length counting the 10 header bytes after it
        /// plus the payload, the command in byte 3, and the msgpack payload from byte 12. A 20-byte
        /// payload gives f[0] = 0, f[1] = 30 and 32 bytes in all. Byte 2 stays zero, so only
        /// commands below 256 are framed this way.
        /// </summary>
        static byte[] Frame(int cmd, object map)
        {
            byte[] p = ServerPack.Pack(map), f = new byte[12 + p.Length];
            f[0] = (byte)((10 + p.Length) >> 8); f[1] = (byte)(10 + p.Length); f[3] = (byte)cmd;
            p.CopyTo(f, 12);
            return f;
        }

        /// <summary>
        /// Polls the game's queue every 20 ms under the key "test" until a message arrives or the
        /// time runs out, in which case it returns null.
        /// </summary>
        static Hashtable Next(double seconds = 5)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            Hashtable m;
            while ((m = DataGlobal.QueueShift("test")) == null && DateTime.Now < end) Thread.Sleep(20);
            return m;
        }

        // The game's frame (len, cmd, two zero ids, msgpack with version and channel) as the server reads it, and the
        // server's frames (two in one packet, one split over two) as the game's queue receives them, over IPv4 and
        // IPv6; a refused connection before leaves the game disconnected and free to connect again.
        [Theory]
        [InlineData("127.0.0.1")]
        [InlineData("::1")]
        public void SocketGlobalFramesMessagesBothWays(string host)
        {
            // Sets PublishConfig's private static proxy field to null before the socket settings
            // below are used.
            typeof(PublishConfig).GetField("proxy", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Binding port 0 takes a free port; stopping the listener right after leaves that port
            // refusing connections.
            TcpListener l = new TcpListener(IPAddress.Parse(host), 0);
            l.Start();
            PConfigs.SOCKET_IP = host;
            PConfigs.SOCKET_PORT = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            SocketGlobal.init(new MessagePack());
            // reconnect returns true even though the connection is refused; the failure shows half
            // a second later in isDisconnected.
            Assert.True(SocketGlobal.reconnect());
            Thread.Sleep(500);
            Assert.True(DataGlobal.isDisconnected);
            // A new listener on another free port is the peer that actually accepts.
            l = new TcpListener(IPAddress.Parse(host), 0);
            l.Start();
            PConfigs.SOCKET_PORT = ((IPEndPoint)l.LocalEndpoint).Port;
            Assert.True(SocketGlobal.reconnect());
            using (Socket peer = l.AcceptSocket())
            {
                // Waits up to 100 × 20 ms for the game to mark itself connected before sending.
                for (int i = 0; i < 100 && DataGlobal.isDisconnected; i++) Thread.Sleep(20);
                Assert.True(SocketGlobal.sendData(CMDType.LOGIN, 0, new Hashtable { { "d", "游客" } }));
                byte[] head = new byte[2], body;
                peer.Receive(head);
                // The body length comes from the first two bytes, read big-endian.
                body = new byte[head[0] << 8 | head[1]];
                // Receive may return fewer bytes than asked, so reading repeats until the body is
                // complete.
                for (int got = 0; got < body.Length;) got += peer.Receive(body, got, body.Length - got, SocketFlags.None);
                // The first 10 body bytes are the command 1 (LOGIN) in two bytes followed by eight
                // zero bytes.
                Assert.Equal(new byte[] { 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 }, body[..10]);
                Dictionary<string, object> sent = (Dictionary<string, object>)ServerPack.Unpack(body[10..]);
                Assert.Equal("游客", sent["d"]);
                // The game adds "t" as 0 and its own version to the map given to sendData.
                Assert.Equal(0L, Convert.ToInt64(sent["t"]));
                Assert.Equal(PConfigs.getInstance().getVersion(), sent["version"]);

                byte[] a = Frame(1, new Dictionary<string, object> { ["code"] = 10, ["msg"] = "", ["data"] = new Dictionary<string, object> { ["uid"] = 10001L } });
                byte[] b = Frame(4, new Dictionary<string, object> { ["code"] = 8, ["msg"] = "好", ["data"] = new List<object> { 1, "x" } });
                byte[] c = Frame(5, new Dictionary<string, object> { ["code"] = 3, ["msg"] = "", ["data"] = new Dictionary<string, object>() });
                byte[] ab = new byte[a.Length + b.Length];
                a.CopyTo(ab, 0); b.CopyTo(ab, a.Length);
                // Frames a and b go in one send, so the reader must split two frames out of one
                // packet.
                peer.Send(ab);
                // Frame c is cut after 7 bytes, inside its 12-byte header, with a 200 ms gap, so
                // the reader must wait for the rest of the header.
                peer.Send(c[..7]);
                Thread.Sleep(200);
                peer.Send(c[7..]);
                // The three messages must come out in sending order.
                Hashtable m1 = Next(), m2 = Next(), m3 = Next();
                Assert.Equal(1L, m1["cmd"]);
                Assert.Equal(10001L, Convert.ToInt64(((Hashtable)m1["data"])["uid"]));
                Assert.Equal(4L, m2["cmd"]);
                Assert.Equal("好", m2["msg"]);
                Assert.Equal("x", ((ArrayList)m2["data"])[1]);
                Assert.Equal(5L, m3["cmd"]);
                Assert.Equal(3, Convert.ToInt32(m3["code"]));
            }
            l.Stop();
        }

        // A hot update's version raises the version and the build number, an older one lowers neither.
        [Fact]
        public void SetVersionTakesOnlyNewerVersions()
        {
            // The version is built from version and extVersion, here 1.0.0 and build 2016012001.
            PConfigs p = PConfigs.getInstance();
            p.version = "1.0.0";
            p.extVersion = "2016012001";
            p.setVersion("1.0.1.2016012005");
            Assert.Equal("1.0.1.2016012005", p.getVersion());
            // A lower version is ignored.
            p.setVersion("0.9.9.1");
            Assert.Equal("1.0.1.2016012005", p.getVersion());
            // The same version 1.0.1 with a lower build than 2016012005 is also ignored.
            p.setVersion("1.0.1.1");
            Assert.Equal("1.0.1.2016012005", p.getVersion());
        }

        /// <summary>
        /// Records each reply it is offered as "type code msg uid" and returns false, so the reply
        /// is not taken.
        /// </summary>
        class DeclineScene : BaseScene
        {
            public readonly List<string> got = new List<string>();
            public override bool handleData(CMDType type, string code, string msg, Hashtable data)
            {
                got.Add(type + " " + code + " " + msg + " " + data["uid"]);
                return false;
            }
        }

        /// <summary>
        /// Records the reply like DeclineScene but returns true, which takes the reply.
        /// </summary>
        class TakeScene : DeclineScene
        {
            public override bool handleData(CMDType type, string code, string msg, Hashtable data)
            {
                base.handleData(type, code, msg, data);
                return true;
            }
        }

        // A reply pushed from the socket's thread reaches the current scene's handleData on the main thread; one the
        // scene does not take waits in the queue for the next scene.
        [Fact]
        public void QueuedReplyGoesToTheCurrentSceneAndWaitsForTheNext()
        {
            UnityPlayer.Scenes.Register();
            // A fresh temporary directory serves for all three folders given to EngineHost.Init.
            string dir = System.IO.Directory.CreateTempSubdirectory("ws-").FullName;
            EngineHost.Init(dir, dir, dir);
            EngineHost.RegisterScene("ws-a", () => new GameObject("A").AddComponent<DeclineScene>());
            EngineHost.RegisterScene("ws-b", () => new GameObject("B").AddComponent<TakeScene>());
            EngineHost.LoadFirstScene("ws-a");
            // One frame loads scene A so that CurScene is set.
            EngineHost.Frame();
            DeclineScene a = (DeclineScene)BaseScene.CurScene;
            // The queue is emptied first, so only the message pushed below can reach the scenes.
            DataGlobal.resetQueue();
            // The push is made on another thread and joined before the frames run, so the reply
            // crosses threads before the scene sees it.
            Thread t = new Thread(() => DataGlobal.QueuePush(new Hashtable { { "cmd", 1L }, { "code", 10L }, { "msg", "ok" }, { "data", new Hashtable { { "uid", 7L } } } }));
            t.Start();
            t.Join();
            EngineHost.Frame();
            EngineHost.Frame();
            // Scene A saw the reply exactly once, even over two frames.
            Assert.Equal(new[] { "LOGIN 10 ok 7" }, a.got);
            Application.LoadLevel("ws-b");
            EngineHost.Frame();
            EngineHost.Frame();
            TakeScene b = (TakeScene)BaseScene.CurScene;
            // After the switch, scene B gets the same reply that A declined.
            Assert.Equal(new[] { "LOGIN 10 ok 7" }, b.got);
            // B took the reply, so the queue is empty.
            Assert.Null(DataGlobal.QueueShift("x"));
        }
    }
}
