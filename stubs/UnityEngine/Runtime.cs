// Stand-in for the Unity engine (UnityEngine.dll): Application, Time, Input, Debug, Resources and SceneManager.
// The player is an Android TV box: keys come from the host (EngineHost.PressKey); there is no touch or mouse.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static string streamingAssetsPath { get; internal set; }
        public static string dataPath { get; internal set; }
        /// <summary>
        /// Fixed at Android whatever the host runs on, whereas Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = 30;
        public static string loadedLevelName { get { return Engine.currentScene; } }

        // The load happens at the end of the frame.
        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadScene(name); }

        /// <summary>
        /// Only logs the address; Unity opens it in the device's browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.quit = true;
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float lastReal;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Same as time here, while Unity's fixedTime advances in fixedDeltaTime steps and holds
        /// the time of the last FixedUpdate.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        // Real time passes, at most a third of a second a frame (Unity's maximumDeltaTime).
        internal static void BeginFrame()
        {
            float now = realtimeSinceStartup;
            float dt = frameCount == 0 ? 0f : Math.Min(now - lastReal, 1f / 3f);
            lastReal = now;
            deltaTime = dt;
            time += dt;
            frameCount++;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Queue<KeyCode> presses = new Queue<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        internal static void Press(KeyCode key) { lock (presses) presses.Enqueue(key); }

        // A press is down (and held) for one frame and up in the next; one new press a frame.
        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            up.UnionWith(held);
            held.Clear();
            lock (presses)
                if (presses.Count > 0 && !up.Contains(presses.Peek()))
                {
                    KeyCode k = presses.Dequeue();
                    down.Add(k);
                    held.Add(k);
                }
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool anyKey { get { return held.Count > 0; } }

        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        /// <summary>
        /// Every axis reads 0 here; Unity reads the configured input axis and throws an
        /// ArgumentException for a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
    }

    // Standard output, whole lines, from any thread.
    public static class Debug
    {
        static readonly object gate = new object();

        static void Write(string prefix, object message)
        {
            string text = prefix + (message == null ? "Null" : message.ToString());
            lock (gate)
                Console.Out.WriteLine(text);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    // There is no art: each path gives a blank asset of the asked type (the same one each time). A prefab is an
    // empty game object outside the scene; Instantiate makes a live copy and components are added as they are asked for.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // The type the project's folders hold: prefabs, sounds and music, else images.
        public static Object Load(string path)
        {
            Type t = path.Contains("prefab") ? typeof(GameObject)
                : path.StartsWith("sound/") || path.StartsWith("music/") ? typeof(AudioClip) : typeof(Texture2D);
            return Load(path, t);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object o;
            if (!loaded.TryGetValue(key, out o) || o == null)
            {
                int slash = path.LastIndexOf('/');
                loaded[key] = o = Placeholder(systemTypeInstance, path.Substring(slash + 1));
            }
            return o;
        }

        /// <summary>
        /// Returns an already finished operation and frees nothing, while Unity unloads
        /// unreferenced assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        internal static Object Placeholder(Type t, string name)
        {
            Object o;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = new GameObject(name);
                Engine.roots.Remove(go);
                go.isAsset = true;
                o = t == typeof(GameObject) ? (Object)go : go.AddComponent(t);
            }
            else if (t == typeof(Sprite) || t == typeof(Object))
                o = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            else if (t == typeof(Texture) || t == typeof(Texture2D))
                o = new Texture2D(2, 2);
            else
                o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.currentScene }; }
    }
}
