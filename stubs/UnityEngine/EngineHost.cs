// Stand-in for the engine's player loop: the world of objects, the frame the host steps, scenes,
// input feeding and the host's view of the objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // One object of a scene: its path from the roots and the components it carries. Setup runs
    // after the components are placed and before their Awake (tags, layers, collider sizes).
    public sealed class SceneObject
    {
        public readonly string Path;
        public readonly Type[] Components;
        public Action<GameObject> Setup;

        public SceneObject(string path, params Type[] components)
        {
            Path = path;
            Components = components;
        }
    }

    // The host's side of the engine. Frames are stepped here: each Step advances Time by
    // Time.fixedDeltaTime (0.02 s) and runs Start, FixedUpdate, Update, invokes, coroutines,
    // LateUpdate, end-of-frame destroys, a requested scene load and the quit message.
    // Cameras map screen points plainly: screen (x, y) is world (camera.x + x, camera.y + y), and
    // ScreenPointToRay casts from there along +z (see Camera).
    public static class EngineHost
    {
        public static string DataPath = "";
        public static string PersistentDataPath = "";
        public static string DeviceId = "";

        // Set by Application.Quit; the host ends its loop on it.
        public static bool QuitRequested { get; internal set; }
        // Exceptions thrown by the game's messages, coroutines and invokes (each is also logged).
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string CurrentScene { get; private set; }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> _destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, SceneObject[]> _scenes = new Dictionary<string, SceneObject[]>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static string _pendingScene;
        static int _suspend;
        static double _time;
        static bool _quitSent;

        sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Repeat;
        }

        // ---- the host's API ----

        public static void RegisterScene(string name, params SceneObject[] objects)
        {
            _scenes[name] = objects;
        }

        // Destroys every object not kept by DontDestroyOnLoad or HideFlags.DontSave and builds the
        // named scene.
        public static void LoadScene(string name)
        {
            if (!_scenes.TryGetValue(name, out SceneObject[] entries))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene table");
                return;
            }
            foreach (GameObject root in Roots.ToArray())
            {
                if (!root._dontDestroy && (root.hideFlags & HideFlags.DontSave) != HideFlags.DontSave)
                {
                    DestroyNow(root);
                }
            }
            CurrentScene = name;
            List<GameObject> built = new List<GameObject>();
            _suspend++;
            try
            {
                foreach (SceneObject entry in entries)
                {
                    GameObject go = FindPath(entry.Path, false);
                    foreach (Type t in entry.Components)
                    {
                        Placeholders(go.AddComponent(t));
                    }
                    entry.Setup?.Invoke(go);
                    built.Add(go);
                }
            }
            finally
            {
                _suspend--;
            }
            // The scene's objects first, in table order, then any others made on the way.
            foreach (GameObject go in built.Concat(Roots))
            {
                if (go.activeInHierarchy)
                {
                    Activate(go);
                }
            }
        }

        /// <summary>
        /// Every Step is one frame of exactly Time.fixedDeltaTime, so Time.deltaTime is always 0.02
        /// s and FixedUpdate runs exactly once per frame. Unity's deltaTime follows the real frame
        /// time, and it runs FixedUpdate zero, one or several times per frame to catch up with that
        /// time.
        /// </summary>
        public static void Step()
        {
            Time.frameCount++;
            _time += Time.fixedDeltaTime;
            Time.time = (float)_time;
            Time.deltaTime = Time.fixedDeltaTime;
            RunStarts();
            Each("FixedUpdate");
            Resume(typeof(WaitForFixedUpdate));
            RunStarts();
            Each("Update");
            RunInvokes();
            Resume(null);
            Each("LateUpdate");
            RunDestroys();
            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                _pendingScene = null;
                LoadScene(scene);
            }
            if (QuitRequested && !_quitSent)
            {
                _quitSent = true;
                SendAll("OnApplicationQuit");
            }
            _behaviours.RemoveAll(b => b._destroyed);
            _coroutines.RemoveAll(c => c._done);
            Input.EndFrame();
        }

        public static void StepSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void SetMousePosition(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
        }

        // Down and up hold for the next frame only; the button stays held between them.
        public static void MouseDown(int button)
        {
            Input._buttons[button] = true;
            Input._buttonsDown[button] = true;
        }

        public static void MouseUp(int button)
        {
            Input._buttons[button] = false;
            Input._buttonsUp[button] = true;
        }

        public static void KeyDown(KeyCode key)
        {
            Input._keys.Add(key);
            Input._keysDown.Add(key);
        }

        public static void KeyUp(KeyCode key)
        {
            Input._keys.Remove(key);
            Input._keysUp.Add(key);
        }

        // Sends OnClick (as NGUI does on a tap) to the active object at the path; false when nothing
        // there receives it.
        public static bool SendClick(string path)
        {
            GameObject go = FindObject(path);
            return go != null && go.activeInHierarchy && Send(go, "OnClick", null);
        }

        public static void TriggerEnter(GameObject a, GameObject b)
        {
            Pair(a, b, "OnTriggerEnter", false);
        }

        public static void TriggerExit(GameObject a, GameObject b)
        {
            Pair(a, b, "OnTriggerExit", false);
        }

        public static void CollisionEnter(GameObject a, GameObject b)
        {
            Pair(a, b, "OnCollisionEnter", true);
        }

        public static void CollisionExit(GameObject a, GameObject b)
        {
            Pair(a, b, "OnCollisionExit", true);
        }

        // The live root objects, in creation order.
        public static GameObject[] Roots
        {
            get { return Objects.Where(go => go.transform.parent == null).ToArray(); }
        }

        // The object at a slash path from the roots, inactive ones too (an active one first where
        // several share a name); null when there is none.
        public static GameObject FindObject(string path)
        {
            string[] parts = path.Split('/');
            Transform t = Root(parts[0])?.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                t = t._children.Where(c => c.gameObject.name == parts[i]).OrderBy(c => c.gameObject._activeSelf ? 0 : 1).FirstOrDefault();
            }
            return t?.gameObject;
        }

        // The root object of that name, an active one first.
        static GameObject Root(string name)
        {
            return Objects.Where(go => go.transform._parent == null && go.name == name).OrderBy(go => go._activeSelf ? 0 : 1).FirstOrDefault();
        }

        // Clears the whole world, kept objects too, with time, input, loaded resources and quit;
        // the scene table and settings stay. PlayerPrefs are read again from the persistent path.
        public static void Reset()
        {
            if (!_quitSent)
            {
                SendAll("OnApplicationQuit");
            }
            // Objects made by OnDisable or OnDestroy on the way go too.
            for (int i = 0; i < 3 && Objects.Count > 0; i++)
            {
                foreach (GameObject root in Roots)
                {
                    DestroyNow(root);
                }
            }
            Array.ForEach(Objects.ToArray(), Dispose);
            Objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            _pendingScene = null;
            CurrentScene = null;
            _time = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            // The generator is reseeded with 0 on every Reset, so Random gives the same sequence
            // after each Reset. Unity seeds its generator differently on each run.
            Random._rng = new System.Random(0);
            Input.Clear();
            QuitRequested = false;
            _quitSent = false;
            Errors.Clear();
            PlayerPrefs.Reload();
            Resources.Clear();
        }

        // ---- the engine's inside ----

        internal static void RequestScene(string name)
        {
            _pendingScene = name;
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static GameObject NewAsset(string name)
        {
            GameObject go = new GameObject(name);
            SetAsset(go, true);
            return go;
        }

        static void SetAsset(GameObject go, bool asset)
        {
            go._asset = asset;
            if (asset)
            {
                Objects.Remove(go);
                _behaviours.RemoveAll(b => b._gameObject == go);
            }
            else
            {
                Objects.Add(go);
                _behaviours.AddRange(go.GetComponents<MonoBehaviour>());
            }
            foreach (Transform child in go.transform._children)
            {
                SetAsset(child.gameObject, asset);
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && !c._gameObject._asset)
            {
                _behaviours.Add(mb);
                if (_suspend == 0 && c._gameObject.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
            }
            if (mb._enabled && mb && mb._gameObject.activeInHierarchy)
            {
                SetOnEnabled(mb, true);
            }
        }

        // Calls OnEnable or OnDisable when the state changes.
        static void SetOnEnabled(MonoBehaviour mb, bool on)
        {
            if (mb._onEnabled != on)
            {
                mb._onEnabled = on;
                Call(mb, on ? "OnEnable" : "OnDisable");
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb && go.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child.gameObject._activeSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    SetOnEnabled(mb, false);
                    StopCoroutines(co => co._owner == mb);
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child.gameObject._activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go._asset || _suspend > 0)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now && !was)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        internal static void ParentChanged(GameObject go, bool was)
        {
            bool asset = go.transform.root.gameObject._asset;
            if (asset != go._asset)
            {
                SetAsset(go, asset);
            }
            ActiveChanged(go, was);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb._awoken && mb && mb._gameObject.activeInHierarchy)
            {
                SetOnEnabled(mb, mb._enabled);
            }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (mb && mb._awoken && !mb._started && mb._enabled && mb._gameObject.activeInHierarchy)
                    {
                        mb._started = true;
                        any = true;
                        Call(mb, "Start");
                    }
                }
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb && mb._started && mb._enabled && mb._gameObject.activeInHierarchy)
                {
                    Call(mb, message);
                }
            }
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb)
                {
                    Call(mb, message);
                }
            }
        }

        // An instance method by name, private or inherited, taking at most one parameter.
        static MethodInfo Method(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
            }
            _methods[(type, name)] = found;
            return found;
        }

        static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
            return true;
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        // Calls the method on every script of an active object, disabled ones too.
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            if (!go || !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb)
                {
                    any |= Call(mb, name, arg);
                }
            }
            return any;
        }

        /// <summary>
        /// The message goes to both objects whenever the host calls this, whatever Rigidbody or
        /// isTrigger settings they have. Unity sends these messages only for a real contact or
        /// overlap, and only when at least one of the two has a Rigidbody. The argument is null
        /// when an object has no Collider.
        /// </summary>
        static void Pair(GameObject a, GameObject b, string message, bool collision)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            Send(a, message, collision ? new Collision(cb) : cb);
            Send(b, message, collision ? new Collision(ca) : ca);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { _owner = owner };
            c._stack.Push(routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _coroutines)
            {
                if (match(c))
                {
                    c._done = true;
                }
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c._done)
            {
                IEnumerator top = c._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    c._done = true;
                    return;
                }
                if (c._done)
                {
                    return;
                }
                if (!more)
                {
                    c._stack.Pop();
                    c._done = c._stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                c._wait = y;
                c._frame = Time.frameCount;
                c._wakeTime = y is WaitForSeconds w ? Time.time + w._seconds : 0;
                return;
            }
        }

        // Resumes the coroutines whose wait ends in this phase: after FixedUpdate, or after Update
        // (phase null: null, seconds, WWW, another coroutine).
        static void Resume(Type phase)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._done || !c._owner)
                {
                    c._done = true;
                    continue;
                }
                object w = c._wait;
                bool ready;
                if (w is WaitForFixedUpdate)
                {
                    ready = phase == typeof(WaitForFixedUpdate) && c._frame < Time.frameCount;
                }
                else if (phase != null)
                {
                    ready = false;
                }
                else if (w is WaitForSeconds)
                {
                    ready = c._frame < Time.frameCount && _time + 1e-5 >= c._wakeTime;
                }
                else if (w is Coroutine other)
                {
                    ready = other._done;
                }
                else
                {
                    // Any other yielded value, such as WaitForEndOfFrame, is treated like null and
                    // resumes after Update in a later frame. Unity resumes a WaitForEndOfFrame at
                    // the end of the same frame it was yielded in.
                    ready = c._frame < Time.frameCount;
                }
                if (ready)
                {
                    Advance(c);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _invokes.Add(new Invocation { Owner = owner, Method = method, Time = _time + time, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in _invokes.ToArray())
            {
                if (!_invokes.Contains(inv) || _time + 1e-5 < inv.Time)
                {
                    continue;
                }
                if (inv.Repeat >= 0)
                {
                    inv.Time += inv.Repeat;
                }
                else
                {
                    _invokes.Remove(inv);
                }
                if (!inv.Owner)
                {
                    _invokes.Remove(inv);
                }
                else if (!Call(inv.Owner, inv.Method))
                {
                    Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
                }
            }
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj, float at)
        {
            _destroyQueue.Add(new KeyValuePair<Object, double>(obj, at));
        }

        static void RunDestroys()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (KeyValuePair<Object, double> kv in _destroyQueue.ToArray())
                {
                    if (kv.Value <= _time + 1e-5)
                    {
                        _destroyQueue.Remove(kv);
                        DestroyNow(kv.Key);
                        any = true;
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (!go._asset && go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                go.transform._parent?._children.Remove(go.transform);
                Dispose(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    SetOnEnabled(mb, false);
                }
                c._gameObject._components.Remove(c);
                DisposeComponent(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        static void Dispose(GameObject go)
        {
            if (go._destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                Dispose(child.gameObject);
            }
            foreach (Component c in go._components.ToArray())
            {
                DisposeComponent(c);
            }
            go._destroyed = true;
            Objects.Remove(go);
        }

        static void DisposeComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb._awoken)
                {
                    Call(mb, "OnDestroy");
                }
                StopCoroutines(co => co._owner == mb);
                CancelInvokes(mb, null);
            }
            c._destroyed = true;
        }

        // ---- finding, cloning and placeholders ----

        // Walks a slash path from the roots, making the objects that are missing. With activeOnly,
        // an inactive object on the way means not found, as GameObject.Find has it.
        internal static GameObject FindPath(string path, bool activeOnly)
        {
            string[] parts = path.Split('/');
            GameObject root = Root(parts[0]) ?? new GameObject(parts[0]);
            Transform t = root.transform;
            for (int i = 1; i < parts.Length; i++)
            {
                if (activeOnly && !t.gameObject._activeSelf)
                {
                    return null;
                }
                t = t.Find(parts[i]);
            }
            return activeOnly && !t.gameObject.activeInHierarchy ? null : t.gameObject;
        }

        internal static Object Clone(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                return original.CloneAsset();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            _suspend++;
            try
            {
                copy = CopyTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> kv in map.ToArray())
                {
                    if (kv.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)kv.Value, map);
                    }
                }
                copy.transform.position = src.transform.position;
                copy.transform.rotation = src.transform.rotation;
            }
            finally
            {
                _suspend--;
            }
            if (copy.activeInHierarchy && !copy._asset)
            {
                Activate(copy);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
            go._activeSelf = src._activeSelf;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localEulerAngles = src.transform.localEulerAngles;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src._components)
            {
                if (c is Transform)
                {
                    continue;
                }
                map[c] = go.AddComponent(c.GetType());
            }
            foreach (Transform child in src.transform._children)
            {
                Transform t = CopyTree(child.gameObject, map).transform;
                t._parent = go.transform;
                go.transform._children.Add(t);
            }
            return go;
        }

        // Engine components copy all their state; scripts copy their serialized fields (public or
        // [SerializeField]), with references inside the copied tree pointing at the copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to)._enabled = b._enabled;
            }
            // For engine components every instance field is copied, non-serialized ones too. For
            // Unity's own components, Instantiate copies only their serialized state.
            foreach (FieldInfo f in Fields(from.GetType(), from.GetType().Assembly == typeof(Object).Assembly))
            {
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (all || (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))))
                    {
                        yield return f;
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other value is shared between original and copy, so an instance of a
            // [Serializable] class, in a field or inside an array or list, stays one object for
            // both. Unity's Instantiate deep-copies serializable class instances, and it leaves
            // non-serialized types such as dictionaries at the copy's own initial value.
            return value;
        }

        // A script placed by a scene or a placeholder prefab gets, for each null serialized field of
        // a GameObject or Component type, a child named after the field; other engine assets
        // (materials, sprites, clips) get blank ones.
        internal static void Placeholders(Component c)
        {
            if (c.GetType().Assembly == typeof(Object).Assembly)
            {
                return;
            }
            // Unity leaves an unassigned reference field null, and that makes a missing-reference
            // error when the field is used. Here such a field is filled in, so a script in a scene
            // always finds a child or a blank asset there.
            foreach (FieldInfo f in Fields(c.GetType(), false))
            {
                Type type = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(type) || !ReferenceEquals(f.GetValue(c), null) || type.IsAbstract)
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    f.SetValue(c, c.transform.Find(f.Name).gameObject);
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    f.SetValue(c, c.transform.Find(f.Name).gameObject.GetComponent(type));
                }
                else if (type.GetConstructor(Type.EmptyTypes) != null)
                {
                    Object blank = (Object)Activator.CreateInstance(type);
                    blank.name = f.Name;
                    f.SetValue(c, blank);
                }
            }
        }
    }
}
