// Stand-in for the Unity player loop: scene loading from the host's scene table, messages found by
// reflection, Instantiate, deferred Destroy, Invoke, coroutines, animation events and 2D triggers.
// It is not part of Unity's API; the host drives it (Engine.LoadScene, Engine.Frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Timer
        {
            public MonoBehaviour owner;
            public GameObject target;
            public float due;
            public string method;
            public object argument;
        }

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        /// <summary>Where Debug.Log and the stand-ins print.</summary>
        public static TextWriter Out = Console.Out;

        /// <summary>The host's scene table: a scene name and what builds it.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        internal static readonly List<GameObject> Objects = new List<GameObject>();

        /// <summary>The scene's root objects, inactive ones included.</summary>
        public static IEnumerable<GameObject> RootObjects
        {
            get { return Objects.Where(g => g.transform.parent == null).ToList(); }
        }

        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static HashSet<(int, int)> touching = new HashSet<(int, int)>();
        private static string sceneToLoad;
        private static bool building;

        /// <summary>Removes every object not kept by DontDestroyOnLoad and builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            sceneToLoad = null;
            foreach (GameObject go in Objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList())
            {
                DestroyNow(go);
            }
            Application.loadedLevelName = name;
            int first = Objects.Count;
            building = true;
            try
            {
                // An unknown name still removes the current objects and leaves an empty scene,
                // unlike Unity, which logs an error and keeps the loaded scene.
                if (Scenes.TryGetValue(name, out Action build))
                {
                    build();
                }
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in Objects.Skip(first).ToList())
            {
                RefreshOne(go);
            }
        }

        internal static void RequestScene(string name)
        {
            sceneToLoad = name;
        }

        /// <summary>Marks a hierarchy as an asset: it is in no scene and gets no messages.</summary>
        public static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            Objects.Remove(go);
            foreach (Transform child in go.transform)
            {
                MakeAsset(child.gameObject);
            }
        }

        /// <summary>One frame: FixedUpdate, triggers, Update, due Invokes and coroutines, destroys, scene load.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Time advances by the fixed deltaTime each frame and FixedUpdate runs exactly once
            // per frame, whereas Unity uses real elapsed time and may run FixedUpdate zero or
            // several times per frame; LateUpdate is never sent here.
            Time.time = Time.frameCount * Time.deltaTime;
            RunStarts();
            SendToAll("FixedUpdate");
            Triggers();
            SendToAll("Update");
            Input.EndFrame();
            RunTimers();
            RunRoutines();
            Settle();
        }

        /// <summary>Pending destroys and scene load, then Start for what has not started yet.</summary>
        public static void Settle()
        {
            do
            {
                List<Object> list = toDestroy.ToList();
                toDestroy.Clear();
                list.ForEach(DestroyNow);
                if (sceneToLoad != null)
                {
                    LoadScene(sceneToLoad);
                }
                RunStarts();
            }
            while (toDestroy.Count > 0 || sceneToLoad != null);
        }

        /// <summary>The player closes the game: OnApplicationQuit, then the preferences are written.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Running())
            {
                Send(b, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object, kept ones too, and forgets timers: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            toDestroy.Clear();
            timers.Clear();
            routines.Clear();
            touching.Clear();
            sceneToLoad = null;
            Time.frameCount = 0;
            Time.time = 0;
            Input.EndFrame();
            Social.SignOut();
            Application.loadedLevelName = string.Empty;
        }

        internal static void Refresh(GameObject go)
        {
            if (building || go == null || go.isAsset)
            {
                return;
            }
            RefreshOne(go);
            foreach (Transform child in go.transform)
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>Awake once when first active, then OnEnable or OnDisable as the state changes.</summary>
        private static void RefreshOne(GameObject go)
        {
            if (go.isAsset)
            {
                return;
            }
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (!b.awoken && go.activeInHierarchy && !b.destroyed)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                bool on = go.activeInHierarchy && b.enabled && !b.destroyed;
                if (on && !b.onEnableSent)
                {
                    b.onEnableSent = true;
                    Send(b, "OnEnable");
                }
                else if (!on && b.onEnableSent)
                {
                    b.onEnableSent = false;
                    Send(b, "OnDisable");
                }
            }
        }

        internal static Object Instantiate(Object original, Vector3? position)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = Clone(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            building = wasBuilding;
            Refresh(copy);
            return map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in source.transform)
            {
                Clone(child.gameObject, map).transform.AttachTo(copy.transform);
            }
            return copy;
        }

        /// <summary>Serialized fields as Unity copies them: public or [SerializeField] ones, and all
        /// data of the stand-in's own components; references into the copied hierarchy are pointed
        /// at the copies.</summary>
        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly;
                    if (serialized && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        internal static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Events.UnityEventBase e:
                    return e.Copy(map);
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when list.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
                // Any other value, including a plain class instance or a Dictionary, is returned
                // as is, so the original and the clone share it; Unity instead deep-copies
                // serializable classes and leaves fields of types it cannot serialize at the
                // clone's own initial values.
                default:
                    return value;
            }
        }

        internal static void Destroy(Object obj)
        {
            // Destroying a Transform is dropped without a word here, unlike Unity, which refuses
            // it with an error in the log.
            if (obj != null && !(obj is Transform) && !toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                {
                    Ending(b);
                }
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                go.components.ForEach(c => c.destroyed = true);
                go.destroyed = true;
                go.transform.Detach();
                Objects.Remove(go);
            }
            else
            {
                Component c = (Component)obj;
                if (c is Behaviour b)
                {
                    Ending(b);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        private static void Ending(Behaviour b)
        {
            if (b.onEnableSent)
            {
                b.onEnableSent = false;
                Send(b, "OnDisable");
            }
            if (b.awoken)
            {
                Send(b, "OnDestroy");
            }
        }

        private static List<MonoBehaviour> Running()
        {
            return Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.onEnableSent).ToList();
        }

        private static void RunStarts()
        {
            List<MonoBehaviour> waiting;
            while ((waiting = Running().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in waiting.Where(b => b.onEnableSent && !b.started))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        private static void SendToAll(string message)
        {
            foreach (MonoBehaviour b in Running())
            {
                if (b.onEnableSent && !b.destroyed)
                {
                    if (!b.started)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                    Send(b, message);
                }
            }
        }

        /// <summary>OnTriggerEnter2D on both objects for each pair of boxes that overlap now and did
        /// not at the last check.</summary>
        private static void Triggers()
        {
            var boxes = new List<(BoxCollider2D c, float x0, float y0, float x1, float y1)>();
            foreach (GameObject go in Objects.Where(g => g.activeInHierarchy))
            {
                foreach (BoxCollider2D c in go.components.OfType<BoxCollider2D>().Where(c => c.enabled))
                {
                    Vector3 p = go.transform.position;
                    Vector3 s = go.transform.lossyScale;
                    float cx = p.x + c.offset.x * s.x;
                    float cy = p.y + c.offset.y * s.y;
                    float hw = Math.Abs(c.size.x * s.x) / 2;
                    float hh = Math.Abs(c.size.y * s.y) / 2;
                    boxes.Add((c, cx - hw, cy - hh, cx + hw, cy + hh));
                }
            }
            var now = new HashSet<(int, int)>();
            var entered = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];
                    // Any two enabled boxes count, unlike Unity, which needs a Rigidbody2D on one
                    // of them and a collider marked as trigger, and sends OnCollisionEnter2D
                    // otherwise; rotation is ignored and no exit or stay message is ever sent.
                    if (a.x0 < b.x1 && b.x0 < a.x1 && a.y0 < b.y1 && b.y0 < a.y1)
                    {
                        var key = (Math.Min(a.c.GetInstanceID(), b.c.GetInstanceID()), Math.Max(a.c.GetInstanceID(), b.c.GetInstanceID()));
                        now.Add(key);
                        if (!touching.Contains(key))
                        {
                            entered.Add((a.c, b.c));
                        }
                    }
                }
            }
            touching = now;
            foreach ((BoxCollider2D a, BoxCollider2D b) in entered)
            {
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    SendMessage(a.gameObject, "OnTriggerEnter2D", b);
                    SendMessage(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay)
        {
            timers.Add(new Timer { owner = owner, method = method, due = Time.time + delay });
        }

        /// <summary>An animation event: the message goes to the object's scripts after the delay.</summary>
        internal static void AddMessage(GameObject target, string method, object argument, float delay)
        {
            timers.Add(new Timer { target = target, method = method, argument = argument, due = Time.time + delay });
        }

        internal static void CancelTimers(MonoBehaviour owner)
        {
            timers.RemoveAll(t => t.owner == owner);
        }

        private static void RunTimers()
        {
            foreach (Timer t in timers.Where(t => t.due <= Time.time + 0.0001f).OrderBy(t => t.due).ToList())
            {
                if (!timers.Remove(t))
                {
                    continue;
                }
                if (t.owner != null)
                {
                    Send(t.owner, t.method);
                }
                else if (t.target != null && t.target.activeInHierarchy)
                {
                    SendMessage(t.target, t.method, t.argument);
                }
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        /// <summary>Runs the coroutine to its next wait; a WWW it yields is already done.</summary>
        private static bool Step(Routine routine)
        {
            try
            {
                do
                {
                    if (!routine.body.MoveNext())
                    {
                        return false;
                    }
                }
                while (routine.body.Current is WWW);
            }
            catch (Exception e)
            {
                Out.WriteLine("Exception in coroutine of " + routine.owner.GetType().Name + ": " + e);
                return false;
            }
            routine.frame = Time.frameCount;
            // Any other yielded value, a nested coroutine included, resumes on the next frame,
            // whereas Unity waits for a nested coroutine to finish.
            routine.resumeAt = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
            return true;
        }

        private static void RunRoutines()
        {
            foreach (Routine r in routines.ToList())
            {
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (Time.frameCount > r.frame && Time.time + 0.0001f >= r.resumeAt && !Step(r))
                {
                    routines.Remove(r);
                }
            }
        }

        /// <summary>
        /// A message that no script handles is dropped without a word, unlike Unity's SendMessage,
        /// which logs an error by default; scripts that have not had Awake are skipped.
        /// </summary>
        internal static void SendMessage(GameObject go, string message, object argument)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
            {
                if (argument != null && FindMethod(b.GetType(), message, 1) != null)
                {
                    Send(b, message, argument);
                }
                else
                {
                    Send(b, message);
                }
            }
        }

        private static void Send(Behaviour b, string message, params object[] arguments)
        {
            MethodInfo method = b is MonoBehaviour ? FindMethod(b.GetType(), message, arguments.Length) : null;
            if (method == null || b.destroyed)
            {
                return;
            }
            try
            {
                method.Invoke(b, arguments);
            }
            catch (TargetInvocationException e)
            {
                Out.WriteLine("Exception in " + b.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        /// <summary>The most derived method of that name, private ones of base classes included.</summary>
        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (!methods.TryGetValue((type, name, parameterCount), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
                }
                methods[(type, name, parameterCount)] = found;
            }
            return found;
        }
    }
}
