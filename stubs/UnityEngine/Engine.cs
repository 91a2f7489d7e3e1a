// Stand-in for the Unity engine (UnityEngine.dll): what the player runs behind the object model — the lifecycle
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, found by name like Unity does), the frame loop,
// Invoke, Destroy at the end of the frame, scene loads, Instantiate, and, as there are no scene files, filling the
// inspector fields a scene would have wired. EngineHost is the host's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static void Init(string persistentDataPath, string streamingAssetsPath, string dataPath)
        {
            Application.persistentDataPath = persistentDataPath;
            Application.streamingAssetsPath = streamingAssetsPath;
            Application.dataPath = dataPath;
        }

        // build makes the scene's root objects and components; their Awake runs when it returns.
        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

        // Components of this type (and below) are never made on demand nor put into empty fields.
        public static void NoAutoCreate(Type type) { Engine.noCreate.Add(type); }

        // Length of an empty inspector array when it is filled, by its path ("LoginScene.navigator.singleSelect.list":
        // the class where the filling began, then the fields) or by "Class.field"; DefaultArrayLength otherwise.
        public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
        public static int DefaultArrayLength = 4;

        // Called for each MonoBehaviour with its path (its class name, or the path of the field it was made for)
        // after its empty fields are filled, before its Awake.
        public static Action<MonoBehaviour, string> Configure;

        public static void LoadFirstScene(string name) { Engine.LoadNow(name); }

        public static string CurrentScene { get { return Engine.currentScene; } }
        public static bool QuitRequested { get { return Engine.quit; } }

        public static void Frame() { Engine.Frame(); }

        public const float FrameSeconds = 1f / 30f;

        // Runs frames paced at about 30 a second for this much real time.
        public static void RunFor(float seconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < seconds && !Engine.quit)
            {
                double next = sw.Elapsed.TotalSeconds + FrameSeconds;
                Engine.Frame();
                double rest = next - sw.Elapsed.TotalSeconds;
                if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }

        // Down in the next frame, up in the one after.
        public static void PressKey(KeyCode key) { Input.Press(key); }

        // Each active, enabled Text with something in it, as "path: text", and each Image the code set a sprite on, as
        // "path: [sprite]", in hierarchy order.
        public static string ScreenText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Engine.roots.ToArray())
                Engine.AppendTexts(root, "", sb);
            return sb.ToString();
        }

        // The box's on-screen keyboard: the input field being edited gets the text and its editing ends; false if none is.
        public static bool Type(string text)
        {
            foreach (GameObject root in Engine.roots.ToArray())
            {
                UI.InputField f = Focused(root);
                if (f == null) continue;
                f.text = text;
                f.DeactivateInputField();
                return true;
            }
            return false;
        }

        static UI.InputField Focused(GameObject go)
        {
            if (!go.activeInHierarchy) return null;
            foreach (Component c in go.components)
                if (c is UI.InputField && ((UI.InputField)c).isFocused) return (UI.InputField)c;
            foreach (Transform child in go.transform.children.ToArray())
            {
                UI.InputField f = Focused(child.gameObject);
                if (f != null) return f;
            }
            return null;
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<Type> noCreate = new List<Type>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static readonly List<Type> wiring = new List<Type>();
        static readonly List<string> paths = new List<string>();
        static string fieldPath;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int deferDepth;
        internal static string currentScene;
        internal static volatile bool quit;
        static string pendingScene;
        static AsyncOperation pendingOp;

        // ---- components ----

        internal static bool CanCreate(Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                return false;
            foreach (Type n in noCreate)
                if (n.IsAssignableFrom(t)) return false;
            return true;
        }

        internal static Component Add(GameObject go, Type t)
        {
            if (t == typeof(Transform) || t == typeof(RectTransform))
                return go.transform;
            if (!CanCreateType(t))
            {
                Debug.LogError("AddComponent: " + t + " is not a component that can be added");
                return null;
            }
            Component c = (Component)Create(t);
            c.gameObject = go;
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                behaviours.Add(mb);
                if (deferDepth > 0) deferred.Add(mb);
                else if (go.activeInHierarchy) Refresh(mb);
                else Wire(mb);
            }
            return c;
        }

        static bool CanCreateType(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
        }

        // Through the parameterless constructor, or failing one the shortest, given default arguments.
        static object Create(Type t)
        {
            ConstructorInfo best = null;
            foreach (ConstructorInfo ci in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (best == null || ci.GetParameters().Length < best.GetParameters().Length) best = ci;
            ParameterInfo[] ps = best.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
            try
            {
                return best.Invoke(args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static GameObject NewChild(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        // ---- lifecycle ----

        // Brings a behaviour in line with its object's state: Awake on first activation, OnEnable/OnDisable on change.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || deferDepth > 0) return;
            GameObject go = mb.gameObject;
            if (go.activeInHierarchy && !mb.awoken)
            {
                Wire(mb);
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool active = go.activeInHierarchy;
            bool en = active && mb.m_enabled && mb.awoken;
            if (en && !mb.onEnabled)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
            }
            else if (!en && mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (!active)
                Coroutines.StopAll(mb);
        }

        internal static void Refresh(GameObject go)
        {
            if (deferDepth > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        static void BeginDefer() { deferDepth++; }

        // Objects made while deferred are filled first, then awoken in the order they were made.
        static void EndDefer()
        {
            if (--deferDepth > 0) return;
            MonoBehaviour[] list = deferred.ToArray();
            deferred.Clear();
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed) Wire(mb);
            foreach (MonoBehaviour mb in list)
                Refresh(mb);
        }

        // The most derived method of that name (private ones too) taking that many arguments.
        static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + args;
            MethodInfo m = null;
            lock (methods)
            {
                if (methods.TryGetValue(key, out m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == args)
                            m = mi;
                methods[key] = m;
            }
            return m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            // A message declared to return IEnumerator, such as a coroutine Start, is invoked here
            // and the iterator it returns is dropped, so none of its body runs; Unity runs an
            // IEnumerator Start as a coroutine.
            MethodInfo m = Method(mb.GetType(), name, 0);
            if (m != null) Run(mb, m, null);
        }

        // Invoke and SendMessage: false when the method is missing.
        internal static bool CallByName(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = arg == null ? null : Method(mb.GetType(), name, 1);
            if (m != null)
            {
                Run(mb, m, new object[] { arg });
                return true;
            }
            m = Method(mb.GetType(), name, 0);
            if (m == null) return false;
            Run(mb, m, null);
            return true;
        }

        static void Run(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- filling the inspector fields a scene would have wired ----

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static bool Fillable(Type t)
        {
            if (!typeof(Object).IsAssignableFrom(t) || t == typeof(Object) || t.IsAbstract) return false;
            if (typeof(Component).IsAssignableFrom(t) && !CanCreate(t)) return false;
            foreach (Type w in wiring)
                if (t.IsAssignableFrom(w)) return false;
            return true;
        }

        // The game's own behaviours only: empty strings become "", empty arrays and lists of assets, objects or
        // components get DefaultArrayLength (or ArrayLengths) of them, other empty arrays none, and an empty asset,
        // object or component field gets one, each made under a child named after the field.
        internal static void Wire(MonoBehaviour mb)
        {
            if (mb.wired) return;
            mb.wired = true;
            Type type = mb.GetType();
            string path = fieldPath ?? type.Name;
            fieldPath = null;
            if (type.Assembly != typeof(Object).Assembly)
            {
                wiring.Add(type);
                paths.Add(path);
                try
                {
                    for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (Serialized(f) && f.GetValue(mb) == null)
                                Fill(mb, f);
                }
                finally
                {
                    wiring.RemoveAt(wiring.Count - 1);
                    paths.RemoveAt(paths.Count - 1);
                }
            }
            if (EngineHost.Configure != null) EngineHost.Configure(mb, path);
        }

        static void Fill(MonoBehaviour mb, FieldInfo f)
        {
            Type ft = f.FieldType;
            if (ft == typeof(string))
            {
                f.SetValue(mb, "");
            }
            else if (ft.IsArray)
            {
                Type et = ft.GetElementType();
                if (!SerializableType(et)) return;
                int n = Fillable(et) ? Length(f) : 0;
                Array a = Array.CreateInstance(et, n);
                Transform holder = n > 0 ? NewChild(mb.transform, f.Name).transform : null;
                for (int i = 0; i < n; i++)
                    a.SetValue(Make(holder, f.Name + "[" + i + "]", et), i);
                f.SetValue(mb, a);
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = ft.GetGenericArguments()[0];
                if (!SerializableType(et)) return;
                IList list = (IList)Activator.CreateInstance(ft);
                int n = Fillable(et) ? Length(f) : 0;
                Transform holder = n > 0 ? NewChild(mb.transform, f.Name).transform : null;
                for (int i = 0; i < n; i++)
                    list.Add(Make(holder, f.Name + "[" + i + "]", et));
                f.SetValue(mb, list);
            }
            else if (Fillable(ft))
            {
                // Under a holder of its own, as code often shows or hides a field's parent.
                f.SetValue(mb, Make(NewChild(mb.transform, f.Name).transform, f.Name, ft));
            }
        }

        static bool SerializableType(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static int Length(FieldInfo f)
        {
            int n;
            if (EngineHost.ArrayLengths.TryGetValue(paths[paths.Count - 1] + "." + f.Name, out n)) return n;
            return EngineHost.ArrayLengths.TryGetValue(f.DeclaringType.Name + "." + f.Name, out n) ? n : EngineHost.DefaultArrayLength;
        }

        static Object Make(Transform parent, string name, Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
                return Resources.Placeholder(t, name);
            GameObject go = NewChild(parent, name);
            if (t == typeof(GameObject)) return go;
            fieldPath = paths[paths.Count - 1] + "." + name;
            try
            {
                return go.AddComponent(t);
            }
            finally
            {
                fieldPath = null;
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Debug.LogError("Instantiate: the object to clone is null or not a game object");
                return null;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone;
            BeginDefer();
            try
            {
                clone = CloneTree(src, null, map);
                clone.name = src.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> kv in map)
                    if (kv.Key is Component && !(kv.Key is Transform))
                        CopyFields((Component)kv.Key, (Component)kv.Value, map);
                if (place)
                {
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                }
            }
            finally
            {
                EndDefer();
            }
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.m_active = src.m_active;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent.transform, false);
            Transform s = src.transform, d = go.transform;
            d.localPosition = s.localPosition;
            d.localRotation = s.localRotation;
            d.localScale = s.localScale;
            ((RectTransform)d).sizeDelta = ((RectTransform)s).sizeDelta;
            ((RectTransform)d).pivot = ((RectTransform)s).pivot;
            foreach (Component c in src.components.ToArray())
                if (!(c is Transform) && !c.destroyed)
                    map[c] = Add(go, c.GetType());
            foreach (Transform child in s.children.ToArray())
                CloneTree(child.gameObject, go, map);
            return go;
        }

        // What Unity serializes: values, strings, engine structs and object references (those inside the clone
        // point into it), and arrays and lists of them; for the game's classes only public or [SerializeField] fields.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!engine && !Serialized(f))) continue;
                    object v;
                    if (CopyValue(f.GetValue(src), f.FieldType, map, out v)) f.SetValue(dst, v);
                }
            }
            if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
            if (src is MonoBehaviour) ((MonoBehaviour)dst).wired = ((MonoBehaviour)src).wired;
        }

        static bool CopyValue(object v, Type ft, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (ft.IsValueType || ft == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(ft))
            {
                Object m;
                if (v != null && map.TryGetValue((Object)v, out m)) result = m;
                return true;
            }
            Type et = ft.IsArray ? ft.GetElementType()
                : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
            // A field of any other reference type, such as a [Serializable] class of the game or
            // an array or list of them, is not copied and keeps what the clone's constructor gave
            // it; Unity deep-copies such fields.
            if (et == null || !SerializableType(et)) return false;
            if (v == null) return true;
            IList from = (IList)v;
            IList to = ft.IsArray ? (IList)Array.CreateInstance(et, from.Count) : (IList)Activator.CreateInstance(ft);
            for (int i = 0; i < from.Count; i++)
            {
                object e;
                CopyValue(from[i], et, map, out e);
                if (ft.IsArray) to[i] = e; else to.Add(e);
            }
            result = to;
            return true;
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the game object instead");
                return;
            }
            if (obj is GameObject || obj is Component)
            {
                if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
            }
            else obj.destroyed = true;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Transform t = go.transform;
                if (t.parent != null) t.parent.children.Remove(t); else roots.Remove(go);
                TearDown(go);
            }
            else
            {
                Component c = (Component)obj;
                c.gameObject.components.Remove(c);
                End(c);
            }
        }

        static void TearDown(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                End(c);
            foreach (Transform child in go.transform.children.ToArray())
                TearDown(child.gameObject);
            go.destroyed = true;
        }

        static void End(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
            c.destroyed = true;
        }

        // ---- scenes ----

        internal static AsyncOperation LoadScene(string name)
        {
            pendingScene = name;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        // Every root not kept by DontDestroyOnLoad goes; then the scene's builder makes the new ones.
        internal static void LoadNow(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in roots.ToArray())
                if (!root.persistent) DestroyNow(root);
            currentScene = name;
            BeginDefer();
            try
            {
                build();
            }
            finally
            {
                EndDefer();
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            MainThread.RunPending();

            // Start, just before a behaviour's first Update; ones made by a Start get theirs in the same frame.
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.destroyed && !mb.started && mb.awoken && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        any = true;
                        Call(mb, "Start");
                    }
                if (!any) break;
            }
            // Update and LateUpdate are the only per-frame messages sent in this stub; Unity also
            // sends FixedUpdate on its physics timestep, OnGUI and the rendering messages.
            Phase("Update");
            Invokes.Run();
            Coroutines.Run();
            Phase("LateUpdate");

            while (destroyQueue.Count > 0)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in list)
                    DestroyNow(obj);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingOp;
                pendingScene = null;
                LoadNow(name);
                op.isDone = true;
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void Phase(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled)
                    Call(mb, name);
        }

        internal static void AppendTexts(GameObject go, string path, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            path = path.Length == 0 ? go.name : path + "/" + go.name;
            foreach (Component c in go.components)
            {
                UI.InputField f = c as UI.InputField;
                if (f != null && f.enabled && f.text.Length > 0)
                    sb.Append(path).Append(": ").Append(f.text).Append('\n');
                UI.Text t = c as UI.Text;
                if (t != null && t.enabled && t.color.a > 0f && !string.IsNullOrEmpty(t.text))
                    sb.Append(path).Append(": ").Append(t.text.Replace("\r", "").Replace("\n", "\\n")).Append('\n');
                UI.Image im = c as UI.Image;
                if (im != null && im.enabled && im._overrideSprite != null)
                    sb.Append(path).Append(": [").Append(im._overrideSprite.name).Append("]\n");
            }
            foreach (Transform child in go.transform.children.ToArray())
                AppendTexts(child.gameObject, path, sb);
        }
    }

    internal static class Invokes
    {
        class Call
        {
            internal MonoBehaviour mb;
            internal string method;
            internal float time, repeat;
            internal bool cancelled;
        }

        static readonly List<Call> calls = new List<Call>();

        internal static void Add(MonoBehaviour mb, string method, float delay, float repeat)
        {
            calls.Add(new Call { mb = mb, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour mb, string method)
        {
            foreach (Call c in calls)
                if (ReferenceEquals(c.mb, mb) && (method == null || c.method == method)) c.cancelled = true;
            calls.RemoveAll(c => c.cancelled);
        }

        // Due calls in time order; a repeating one comes back after its rate (at most once a frame).
        internal static void Run()
        {
            float now = Time.time;
            List<Call> due = calls.FindAll(c => c.time <= now);
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (Call c in due)
            {
                if (c.cancelled) continue;
                if (c.mb.destroyed || c.repeat <= 0) c.cancelled = true;
                else c.time = Math.Max(c.time + c.repeat, now + 0.0001f);
                if (c.mb.destroyed) continue;
                if (!Engine.CallByName(c.mb, c.method, null))
                    Debug.LogError("Trying to Invoke method: " + c.mb.GetType().Name + "." + c.method + " couldn't be called.");
            }
            calls.RemoveAll(c => c.cancelled);
        }
    }
}
