// Engine stand-in for Unity: the one static world and its player loop. Not a Unity API: the
// host (start/) and the tests drive it through Frame, RunFor and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double wakeAt;
            public bool endOfFrame;
        }

        /// <summary>Empties the world and puts every engine setting back, as at a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Kill(go, false);
            objects.Clear();
            pendingDestroy.Clear();
            routines.Clear();
            building = false;
            Time.Reset();
            Input.Clear();
            Screen.width = 540; Screen.height = 960;
            AudioListener.volume = 1;
            Resources.assets.Clear();
            Application.quitRequested = false;
            RenderTexture.active = null;
            SceneManager.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Runs one frame: Starts, Updates, coroutines, physics, end of frame.</summary>
        public static void Frame()
        {
            // Physics steps after Update and the waiting coroutines, and no FixedUpdate or
            // LateUpdate is ever sent, unlike Unity, which runs physics before Update and calls
            // LateUpdate after it.
            Time.Advance(FrameTime);
            SceneManager.Tick();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.onEnabled && !mb.started && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.onEnabled && mb.started && !mb.destroyed) Send(mb, "Update");
            RunRoutines(false);
            Physics.Step();
            RunRoutines(true);
            DestroyPending();
            SceneManager.SwitchIfReady();
            DestroyPending();
            Input.Clear();
        }

        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        internal static IEnumerable<T> Find<T>() where T : Object
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T self) yield return self;
                foreach (Component c in go.components.ToArray())
                    if (c is T found && !c.destroyed) yield return found;
            }
        }

        // ---- lifecycle ----

        /// <summary>Brings each MonoBehaviour of go and its children in line with its activation:
        /// Awake at first activation, then OnEnable/OnDisable as it turns on or off.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Apply(mb);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Apply(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (building || go.isAsset || go.destroyed || mb.destroyed) return;
            if (go.activeInHierarchy && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            bool on = mb.awoken && go.activeInHierarchy && mb.enabled && !mb.destroyed;
            if (on == mb.onEnabled) return;
            mb.onEnabled = on;
            Send(mb, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>Calls a message (Awake, Update, OnTriggerEnter, ...) found by reflection, private ones too.</summary>
        public static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = mb.GetType(); t != null && method == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == message && m.GetParameters().Length == args.Length) { method = m; break; }
                messages[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        /// <summary>Sends a message to every awake MonoBehaviour of the object, enabled or not.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && go.activeInHierarchy) Send(mb, message, args);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) Kill(go, true);
                else if (obj is Component c)
                {
                    // Only OnDisable is sent; no OnDestroy message follows, unlike Unity, which
                    // calls OnDestroy on each destroyed MonoBehaviour that has awoken.
                    if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
        }

        internal static void Kill(GameObject go, bool disable)
        {
            if (disable)
                foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                    if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
            if (go.transform.parent != null) go.transform.SetParent(null);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return false;
            }
            catch (Exception e) { Debug.LogError(e); return false; }
            object y = r.body.Current;
            r.frame = Time.frameCount;
            r.endOfFrame = y is WaitForEndOfFrame;
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame, a nested
            // IEnumerator or a Coroutine included, just resumes the routine next frame, unlike
            // Unity, which runs a nested IEnumerator and waits for a yielded Coroutine to finish.
            r.wakeAt = y is WaitForSeconds w ? Time.now + w.seconds - 1e-6 : 0;
            return true;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                // Coroutines stop with their object.
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (r.endOfFrame != endOfFrame) continue;
                if (!endOfFrame && (r.frame >= Time.frameCount || Time.now < r.wakeAt)) continue;
                if (!Step(r)) routines.Remove(r);
            }
        }

        // ---- instantiation ----

        /// <summary>Clones a GameObject with its components and children; references into the
        /// original point into the clone.</summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject root = CloneTree(original, null, map);
            foreach (Object copy in map.Values)
                if (copy is Component c && !(c is Transform)) Remap(c, map);
            building = wasBuilding;
            root.name = original.name + "(Clone)";
            Refresh(root);
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag };
            if (src.transform is RectTransform) go.Attach(new RectTransform());
            Transform t = go.transform, s = src.transform;
            t.localPosition = s.localPosition; t.localEulerAngles = s.localEulerAngles; t.localScale = s.localScale;
            t.SetParent(parent);
            map[src] = go;
            map[s] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)c.ShallowCopy();
                if (copy is MonoBehaviour mb) { mb.awoken = false; mb.onEnabled = false; mb.started = false; }
                if (copy is Rigidbody rb) rb.ResetContacts();
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.children) CloneTree(child.gameObject, t, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Only fields holding an Object or an Object array are remapped; references inside
            // lists or nested classes keep pointing at the original, whereas Unity's Instantiate
            // remaps those serialized references too.
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is Object[] array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++)
                            if (!(array[i] is null) && map.TryGetValue(array[i], out Object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
        }

        // ---- scenes ----

        /// <summary>Destroys all but DontDestroyOnLoad objects, builds the next scene, then wakes it.</summary>
        internal static void LoadScene(Action build)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.dontDestroy && !go.destroyed) Kill(go, true);
            int first = objects.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
                if (go.transform.parent == null && !go.isAsset) Refresh(go);
        }
    }
}
