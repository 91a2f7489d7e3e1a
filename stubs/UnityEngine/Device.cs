// Stand-in for the Unity engine (UnityEngine.dll): the device side: screen, system info, PlayerPrefs, layout values,
// CanvasGroup, and MainThread, the queue through which other threads (the Java stand-in) reach the frame loop.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1280 by 720 in this stub, whatever the display; Unity reports the size of the
        /// actual screen or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        /// <summary>
        /// A plain field in this stub; in Unity, setting it changes whether the device's screen may
        /// dim and sleep.
        /// </summary>
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        static string id;

        // Made once per persistent data folder and kept there, as a box keeps its id.
        public static string deviceUniqueIdentifier
        {
            get
            {
                lock (typeof(SystemInfo))
                {
                    if (id != null) return id;
                    string file = Path.Combine(Application.persistentDataPath, "device_id");
                    if (File.Exists(file)) id = File.ReadAllText(file).Trim();
                    if (string.IsNullOrEmpty(id))
                    {
                        id = Guid.NewGuid().ToString("N");
                        Directory.CreateDirectory(Application.persistentDataPath);
                        File.WriteAllText(file, id);
                    }
                    return id;
                }
            }
        }

        /// <summary>
        /// Model, device type and graphics device id and name are fixed values in this stub; Unity
        /// reports those of the hardware the player runs on.
        /// </summary>
        public static string deviceModel { get { return "Stand-in TV box"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.txt, one "key<TAB>i|s<TAB>value" line each (escaped), read on first use.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string v = Uri.UnescapeDataString(p[2]);
                        prefs[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? (object)int.Parse(v) : v;
                    }
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (typeof(PlayerPrefs)) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (typeof(PlayerPrefs)) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        }

        public static void SetInt(string key, int value) { lock (typeof(PlayerPrefs)) Prefs[key] = value; }

        public static void SetString(string key, string value) { lock (typeof(PlayerPrefs)) Prefs[key] = value ?? ""; }

        /// <summary>
        /// In this stub the file is written only when Save is called; Unity also writes PlayerPrefs
        /// on its own when the application quits.
        /// </summary>
        public static void Save()
        {
            lock (typeof(PlayerPrefs))
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, object> kv in Prefs)
                    lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + (kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Value.ToString()));
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllLines(FilePath, lines);
            }
        }
    }

    // Work handed to the main thread; the frame loop calls RunPending once a frame.
    public static class MainThread
    {
        static readonly Queue<Action> pending = new Queue<Action>();

        public static void Post(Action action) { lock (pending) pending.Enqueue(action); }

        public static void RunPending()
        {
            Action[] run;
            lock (pending) { run = pending.ToArray(); pending.Clear(); }
            foreach (Action a in run) a();
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
