// Stand-in for the Unity engine's Java bridge (AndroidJavaClass/AndroidJavaObject) and, behind it, for the TV box's
// Java side: the game's activity (the class named by "packageName" in StreamingAssets/PublishConfig.json, its static
// field m_instance), android.os.Environment, java.util.HashMap and the DataEye tracker. Java methods are looked up
// by name on the plain classes below; Java answers the game through UnitySendMessage, delivered in the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal Type javaClass;
        internal object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaClass = JavaSide.FindClass(className);
            instance = Activator.CreateInstance(javaClass, Unwrap(args));
        }

        internal AndroidJavaObject(Type javaClass, object instance)
        {
            this.javaClass = javaClass;
            this.instance = instance;
        }

        public void Call(string methodName, params object[] args) { Invoke(instance, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(instance, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(null, methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = javaClass.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + fieldName + " in " + javaClass.Name);
            return Wrap<T>(f.GetValue(null));
        }

        public void Dispose() { }

        object Invoke(object target, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in javaClass.GetMethods(flags))
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                    return m.Invoke(target, Unwrap(args));
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " in " + javaClass.Name);
        }

        static object[] Unwrap(object[] args)
        {
            object[] a = (object[])args.Clone();
            for (int i = 0; i < a.Length; i++)
                if (a[i] is AndroidJavaObject) a[i] = ((AndroidJavaObject)a[i]).instance;
            return a;
        }

        static T Wrap<T>(object result)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
                return result == null ? default(T) : (T)(object)new AndroidJavaObject(result.GetType(), result);
            return (T)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaSide.FindClass(className), null) { }
    }

    static class JavaSide
    {
        internal static Type FindClass(string className)
        {
            switch (className)
            {
                case "android.os.Environment": return typeof(JavaEnvironment);
                case "java.util.HashMap": return typeof(JavaHashMap);
                case "com.dataeye.DCTracking":
                case "com.dataeye.tv.DCTracking": return typeof(JavaDCTracking);
            }
            if (className != null && className == JavaActivity.className) return typeof(JavaActivity);
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        // Java's UnityPlayer.UnitySendMessage: the message reaches the named object in the next frame.
        internal static void UnitySendMessage(string objectName, string methodName, string message)
        {
            MainThread.Post(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go == null)
                    Debug.Log("UnitySendMessage: no object " + objectName + " for " + methodName);
                else
                    go.SendMessage(methodName, message);
            });
        }
    }

    // The game's activity. The sign-in SDKs of the box sign in its single user, whose id derives from the device id.
    internal class JavaActivity
    {
        internal static readonly string className = ReadPublishConfig("packageName");
        public static JavaActivity m_instance = new JavaActivity();

        const string LoginManager = "__LoginManager__";

        static string ReadPublishConfig(string key)
        {
            string file = Path.Combine(Application.streamingAssetsPath, "PublishConfig.json");
            if (!File.Exists(file)) return null;
            JsonElement v;
            return JsonDocument.Parse(File.ReadAllText(file)).RootElement.TryGetProperty(key, out v) ? v.GetString() : null;
        }

        static string UserId { get { return SystemInfo.deviceUniqueIdentifier.Substring(0, 12); } }

        static void ToLoginManager(string func, string arg) { JavaSide.UnitySendMessage(LoginManager, "onJavaCallback", func + "``" + arg); }

        public string getPackageName() { return className.Substring(0, Math.Max(0, className.LastIndexOf('.'))); }

        // The app's version name: the first three parts of the "version" of the project.manifest it ships, else 1.0.0.
        public string getVersion()
        {
            string file = Path.Combine(Application.streamingAssetsPath, "project.manifest");
            JsonElement v;
            if (File.Exists(file) && JsonDocument.Parse(File.ReadAllText(file)).RootElement.TryGetProperty("version", out v))
                return string.Join(".", v.GetString().Split('.'), 0, Math.Min(3, v.GetString().Split('.').Length));
            return "1.0.0";
        }

        // No newer APK is offered here; "onSuccess" would mean one was installed.
        public void checkUpdate() { JavaSide.UnitySendMessage("CheckUpdate", "javaCallback", "onNoUpdate"); }

        public string getDeviceID() { return SystemInfo.deviceUniqueIdentifier; }

        public string getDeviceIdAsyn() { return SystemInfo.deviceUniqueIdentifier; }

        // The box has no exit view of its own: the game runs its exit.
        public bool ShowExitView() { return false; }

        // The on-screen remote: the activity turns a touched key into the remote's key press (its name tells which).
        public void onTouchBoardDown(string keyName)
        {
            string n = keyName.ToLowerInvariant();
            KeyCode key = n.Contains("up") ? KeyCode.UpArrow : n.Contains("down") ? KeyCode.DownArrow
                : n.Contains("left") ? KeyCode.LeftArrow : n.Contains("right") ? KeyCode.RightArrow
                : n.Contains("menu") ? KeyCode.Menu : n.Contains("cancel") || n.Contains("back") ? KeyCode.Escape
                : n.Contains("ok") || n.Contains("enter") ? KeyCode.Return : KeyCode.None;
            if (key != KeyCode.None) Input.Press(key);
        }

        // A press already ends on its own in the next frame.
        public void onTouchBoardUp(string keyName) { }

        // ALiYun: the box supports authorisation; signing in yields "name|id".
        public void init_SDK() { ToLoginManager("onSupportAuthorize", "ok"); }
        public void loginWidthAliyun() { ToLoginManager("onGetUserInfoSuccess", "TV user|" + UserId); }
        public void changeAccount() { ToLoginManager("onGetUserInfoSuccess", "TV user|" + UserId); }

        // letv: the box is signed in to its account.
        public bool isLoginedLetv() { return true; }
        public void startLoginLetv() { ToLoginManager("onLoginLetvSucess", UserId); }

        // xiaomi
        public void LoginXiaoMi() { ToLoginManager("onGetXiaoMiUid", UserId); }

        // Billing: the order goes to the billing service (the stand-in server's /pay, through the box's proxy), whose
        // verdict {"paid":bool} is unpaid unless a test says otherwise; unreachable also ends unpaid.
        public void pay(string payType, string chargingPoint, string rmb, string orderId, string coolNum, string itemName)
        {
            new System.Threading.Thread(() =>
            {
                bool paid = false;
                try
                {
                    var form = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { { "payType", payType },
                        { "chargingPoint", chargingPoint }, { "rmb", rmb }, { "orderId", orderId }, { "coolNum", coolNum } });
                    string body = new System.Net.Http.HttpClient().PostAsync("http://pay.texas-games.example/pay", form).Result.Content.ReadAsStringAsync().Result;
                    paid = JsonDocument.Parse(body).RootElement.GetProperty("paid").GetBoolean();
                }
                catch (Exception e) { Debug.Log("Java pay: " + e.Message); }
                Debug.Log("Java pay " + payType + " " + chargingPoint + " " + rmb + " " + orderId + ": " + (paid ? "paid" : "unpaid"));
                JavaSide.UnitySendMessage("__PayCenter__", "onJavaCallback", paid ? "success" : "failed");
            }) { IsBackground = true }.Start();
        }
    }

    internal class JavaEnvironment
    {
        public static string getExternalStorageState() { return Directory.Exists(Storage) ? "mounted" : "removed"; }
        public static JavaFile getExternalStorageDirectory() { return new JavaFile(Storage); }
        static string Storage { get { return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); } }
    }

    internal class JavaFile
    {
        readonly string path;
        public JavaFile(string path) { this.path = path; }
        public string getAbsolutePath() { return Path.GetFullPath(path); }
    }

    internal class JavaHashMap
    {
        internal readonly Dictionary<object, object> map = new Dictionary<object, object>();
        public object put(object key, object value) { object old; map.TryGetValue(key, out old); map[key] = value; return old; }
    }

    internal class JavaDCTracking
    {
        public static void setEffectPoint(string pointId, JavaHashMap values)
        {
            List<string> kv = new List<string>();
            if (values != null) foreach (KeyValuePair<object, object> e in values.map) kv.Add(e.Key + "=" + e.Value);
            Debug.Log("DCTracking.setEffectPoint " + pointId + " {" + string.Join(", ", kv) + "}");
        }
    }
}
