// Stand-in for the Unity player's run loop: a thread that owns the game's main thread and runs frames at about
// 30 a second; commands (key presses, waits, screen dumps) are handed to it between frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using UnityEngine;

namespace UnityPlayer
{
    public class PlayerHost
    {
        // The remote's keys: OK reaches the game as KeypadEnter, Back as Escape.
        public static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode>
        {
            { "up", KeyCode.UpArrow },
            { "down", KeyCode.DownArrow },
            { "left", KeyCode.LeftArrow },
            { "right", KeyCode.RightArrow },
            { "enter", KeyCode.KeypadEnter },
            { "back", KeyCode.Escape },
            { "menu", KeyCode.Menu },
        };

        readonly ManualResetEventSlim ended = new ManualResetEventSlim();
        volatile bool stopping;

        // True once the game quit (Application.Quit) or Stop was called and the last frame has run.
        public bool Ended { get { return ended.IsSet; } }

        public void Start(string persistentDataPath, string streamingAssetsPath)
        {
            Thread main = new Thread(() => Loop(persistentDataPath, streamingAssetsPath)) { IsBackground = true, Name = "main" };
            main.Start();
        }

        void Loop(string persistentDataPath, string streamingAssetsPath)
        {
            try
            {
                Directory.CreateDirectory(persistentDataPath);
                UseProxyOf(Path.Combine(streamingAssetsPath, "PublishConfig.json"));
                EngineHost.Init(Path.GetFullPath(persistentDataPath), Path.GetFullPath(streamingAssetsPath), AppContext.BaseDirectory);
                Scenes.Register();
                EngineHost.LoadFirstScene(Scenes.First);
                Stopwatch clock = Stopwatch.StartNew();
                double next = 0;
                while (!stopping && !EngineHost.QuitRequested)
                {
                    EngineHost.Frame();
                    next += EngineHost.FrameSeconds;
                    double rest = next - clock.Elapsed.TotalSeconds;
                    if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
                    else if (rest < -1) next = clock.Elapsed.TotalSeconds;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            finally
            {
                ended.Set();
            }
        }

        // The box's network setting: its HTTP proxy is the one the game's PublishConfig.json names.
        static void UseProxyOf(string publishConfig)
        {
            JsonElement p;
            if (File.Exists(publishConfig) && JsonDocument.Parse(File.ReadAllText(publishConfig)).RootElement.TryGetProperty("proxy", out p))
                HttpClient.DefaultProxy = new WebProxy(p.GetProperty("host").GetString(), p.GetProperty("portHttp").GetInt32());
        }

        public void Stop()
        {
            stopping = true;
            ended.Wait(TimeSpan.FromSeconds(5));
        }

        // Blocks until this much time has passed or the game has ended.
        public void Wait(float seconds) { ended.Wait(TimeSpan.FromSeconds(seconds)); }

        // Presses a key for one frame and returns once the frame that saw it pressed is over.
        public void Press(KeyCode key)
        {
            OnMain(() => { EngineHost.PressKey(key); return null; });
            OnMain(() => null);
            OnMain(() => null);
        }

        public string Screen()
        {
            return OnMain(() => "--- screen " + EngineHost.CurrentScene + " ---\n" + EngineHost.ScreenText() + "--- end ---");
        }

        // One command line: a key name, "wait N", "screen", "type TEXT" (into the field being edited) or "quit". Returns what is to be printed, or null.
        public string Handle(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            string cmd = parts[0].ToLowerInvariant();
            float seconds;
            KeyCode key;
            if (cmd == "quit")
                Stop();
            else if (cmd == "wait" && parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                Wait(seconds);
            else if (cmd == "screen")
                return Screen();
            else if (cmd == "type" && parts.Length > 1)
                return OnMain(() => EngineHost.Type(line.Trim().Substring(4).Trim()) ? null : "type: no input field is being edited");
            else if (Keys.TryGetValue(cmd, out key) || Enum.TryParse(parts[0], true, out key))
                Press(key);
            else
                return "unknown command: " + line.Trim();
            return null;
        }

        // Runs f on the main thread between frames and returns its result (null once the game has ended).
        string OnMain(Func<string> f)
        {
            if (Ended) return null;
            string result = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            MainThread.Post(() =>
            {
                try { result = f(); }
                finally { done.Set(); }
            });
            WaitHandle.WaitAny(new[] { done.WaitHandle, ended.WaitHandle });
            return result;
        }
    }
}
