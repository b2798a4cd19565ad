// Stand-in for the Unity engine (UnityEngine), which can't be had here: the host loop (Engine), Time, Coroutine and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the game without Unity. The host registers scenes and prefabs, then calls Step to run
    /// frames of 1/30 s and Click to press buttons. One frame: pending scene load, time, Start,
    /// Update, due Invokes, coroutines, destroys.
    /// </summary>
    public static class Engine
    {
        private const double FrameStep = 1.0 / 30.0;
        // Game time is compared with this slack, so float waits such as 0.3f end on the frame expected.
        private const double TimeSlack = 1e-4;

        private class PendingInvoke
        {
            public MonoBehaviour target;
            public MethodInfo method;
            public double due;
        }

        private class PendingDestroy
        {
            public Object target;
            public double due;
        }

        // Live scene objects and components in creation order (prefab assets are not listed).
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        // One list per builder running (scene, prefab or copy): its components, awoken when it returns.
        private static readonly List<List<Component>> buildStack = new List<List<Component>>();
        internal static int assetDepth;

        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Exceptions thrown by script code the engine ran; each is also printed.</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Runs frames until that much frame time (not scaled by Time.timeScale) has passed; at least one.</summary>
        public static void Step(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 0.001));
            for (int i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Presses the newest enabled, interactable Button on an active object of that name.</summary>
        public static bool Click(string name)
        {
            for (int i = components.Count - 1; i >= 0; i--)
            {
                UnityEngine.UI.Button button = components[i] as UnityEngine.UI.Button;
                if (ReferenceEquals(button, null) || button.destroyed || !button.enabled || !button.interactable
                    || button.gameObject.name != name || !button.gameObject.activeInHierarchy)
                {
                    continue;
                }
                try
                {
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    Report(e);
                }
                return true;
            }
            return false;
        }

        /// <summary>For tests: forgets every object (no callbacks), scene, prefab and pending work.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                MarkDestroyed(go);
            }
            objects.Clear();
            components.Clear();
            behaviours.Clear();
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            buildStack.Clear();
            assetDepth = 0;
            SceneManager.Clear();
            Resources.Clear();
            Errors.Clear();
            Time.now = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input.mousePosition = Vector3.zero;
        }

        private static void RunFrame()
        {
            // 1. Pending scene load.
            int load = SceneManager.TakePendingLoad();
            if (load >= 0)
            {
                LoadScene(load);
            }

            // 2. Time.
            Time.deltaTime = (float)(FrameStep * Time.timeScale);
            Time.now += FrameStep * Time.timeScale;
            Time.frameCount++;

            // 3. Start, for behaviours not started yet; again while Start creates more.
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> ready = behaviours.FindAll(b => !b.started && b.awoken && IsRunning(b));
                if (ready.Count == 0)
                {
                    break;
                }
                foreach (MonoBehaviour b in ready)
                {
                    if (!b.started && IsRunning(b))
                    {
                        b.started = true;
                        // Start is only invoked here, so a Start written as an IEnumerator is not
                        // run as a coroutine, unlike Unity, which starts such a Start as one.
                        Call(b, "Start");
                    }
                }
            }

            // 4. Update.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && IsRunning(b))
                {
                    Call(b, "Update");
                }
            }

            // 5. Due Invokes.
            double limit = Time.now + TimeSlack;
            List<PendingInvoke> dueInvokes = invokes.FindAll(i => i.due <= limit);
            invokes.RemoveAll(i => i.due <= limit);
            foreach (PendingInvoke i in dueInvokes)
            {
                if (!i.target.destroyed)
                {
                    CallMethod(i.target, i.method);
                }
            }

            // 6. Coroutines whose wait is over, one step each.
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    Drop(c);
                }
                else if (IsReady(c))
                {
                    Advance(c);
                }
            }

            // 7. Destroys that are due, including ones OnDestroy asks for.
            for (int pass = 0; pass < 10; pass++)
            {
                limit = Time.now + TimeSlack;
                List<PendingDestroy> dueDestroys = destroys.FindAll(d => d.due <= limit);
                if (dueDestroys.Count == 0)
                {
                    break;
                }
                destroys.RemoveAll(d => d.due <= limit);
                foreach (PendingDestroy d in dueDestroys)
                {
                    DestroyNow(d.target);
                }
            }
            Purge();
        }

        private static bool IsRunning(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        // ---- Objects, components and Awake ----

        internal static void AddObject(GameObject go)
        {
            if (assetDepth > 0)
            {
                go.isAsset = true;
            }
            else
            {
                objects.Add(go);
            }
        }

        internal static void AddComponent(Component c)
        {
            if (c is Transform)
            {
                c.awoken = true;
                return;
            }
            if (c.gameObject.isAsset)
            {
                return;
            }
            components.Add(c);
            if (c is MonoBehaviour)
            {
                behaviours.Add((MonoBehaviour)c);
            }
            if (buildStack.Count > 0)
            {
                c.awakeQueued = true;
                buildStack[buildStack.Count - 1].Add(c);
            }
            else if (c.gameObject.activeInHierarchy)
            {
                RunAwake(c);
            }
        }

        /// <summary>Runs a scene or prefab builder, then Awake on what it made (active objects only).</summary>
        internal static GameObject Build(Func<GameObject> builder)
        {
            List<Component> created = new List<Component>();
            buildStack.Add(created);
            GameObject root;
            try
            {
                root = builder();
            }
            finally
            {
                buildStack.RemoveAt(buildStack.Count - 1);
                foreach (Component c in created)
                {
                    c.awakeQueued = false;
                }
            }
            foreach (Component c in created)
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                {
                    RunAwake(c);
                }
            }
            return root;
        }

        /// <summary>Awake for components not woken yet under an object that is now active in the hierarchy.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (go.isAsset || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken && !c.awakeQueued)
                {
                    RunAwake(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        private static void RunAwake(Component c)
        {
            if (c.awoken || c.destroyed)
            {
                return;
            }
            c.awoken = true;
            if (c is MonoBehaviour)
            {
                Call(c, "Awake");
            }
        }

        // ---- Calling script code ----

        /// <summary>An instance method without parameters, private or public, declared on the type itself.</summary>
        private static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methodCache.TryGetValue((type, name), out found))
            {
                return found;
            }
            // DeclaredOnly means that an Awake, Start, Update, OnDestroy or Invoke target declared
            // only on a base class is not found, unlike Unity, which also calls such methods when
            // a base class declares them.
            found = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, Type.EmptyTypes, null);
            methodCache[(type, name)] = found;
            return found;
        }

        private static void Call(Object target, string methodName)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method != null)
            {
                CallMethod(target, method);
            }
        }

        private static void CallMethod(Object target, MethodInfo method)
        {
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            Console.WriteLine("Exception: " + e);
            Errors.Add(e);
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float time)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new PendingInvoke { target = target, method = method, due = Time.now + time });
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static bool IsReady(Coroutine c)
        {
            return c.waitFor != null ? c.waitFor.done : Time.frameCount > c.waitFrame && Time.now + TimeSlack >= c.waitUntil;
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine c)
        {
            object yielded;
            try
            {
                if (!c.routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
                yielded = c.routine.Current;
            }
            catch (Exception e)
            {
                Report(e);
                Finish(c);
                return;
            }

            // A yielded WWW waits just one frame here, unlike Unity, where the coroutine resumes
            // only once the download has finished.
            c.waitFrame = Time.frameCount;
            c.waitUntil = 0;
            c.waitFor = null;
            if (yielded is WaitForSeconds)
            {
                c.waitUntil = Time.now + ((WaitForSeconds)yielded).seconds;
            }
            else if (yielded is Coroutine)
            {
                Coroutine inner = (Coroutine)yielded;
                c.waitFor = inner.done ? null : inner;
            }
            // null, numbers, WWW and anything else wait one frame.
        }

        /// <summary>Ends a coroutine; coroutines waiting for it go on at once, as in Unity.</summary>
        private static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (Coroutine waiter in coroutines.ToArray())
            {
                if (waiter.waitFor == c && !waiter.done)
                {
                    waiter.waitFor = null;
                    if (waiter.owner.destroyed || !waiter.owner.gameObject.activeInHierarchy)
                    {
                        Drop(waiter);
                    }
                    else
                    {
                        Advance(waiter);
                    }
                }
            }
        }

        private static void Drop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float t) => destroys.Add(new PendingDestroy { target = obj, due = Time.now + t });

        /// <summary>
        /// OnDestroy on every woken script of the object and its children, then all are marked
        /// destroyed. Repeats for children that OnDestroy added meanwhile.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            // Only GameObjects can be destroyed here: a Component handed to Destroy throws
            // InvalidCastException on this cast, unlike Unity, which removes just that component.
            GameObject go = (GameObject)obj;
            List<GameObject> tree = CollectLive(go, new List<GameObject>());
            while (tree.Count > 0)
            {
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour && c.awoken && !c.destroyed)
                        {
                            Call(c, "OnDestroy");
                        }
                    }
                }
                Transform parent = go.transform.parentTransform;
                if (!ReferenceEquals(parent, null))
                {
                    RemoveRef(parent.children, go.transform);
                    go.transform.parentTransform = null;
                }
                foreach (GameObject g in tree)
                {
                    MarkDestroyed(g);
                }
                tree = CollectLive(go, new List<GameObject>());
            }
        }

        private static List<GameObject> CollectLive(GameObject go, List<GameObject> found)
        {
            if (!go.destroyed)
            {
                found.Add(go);
            }
            foreach (Transform child in go.transform.children)
            {
                CollectLive(child.gameObject, found);
            }
            return found;
        }

        internal static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
        }

        /// <summary>Drops destroyed objects from the lists, with their coroutines and invokes.</summary>
        private static void Purge()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            foreach (Coroutine c in coroutines)
            {
                if (c.owner.destroyed)
                {
                    c.done = true;
                }
            }
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.target.destroyed);
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int index = list.FindIndex(x => ReferenceEquals(x, item));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }

        // ---- Scenes ----

        /// <summary>Destroys every root object not kept with DontDestroyOnLoad, then builds the scene.</summary>
        private static void LoadScene(int buildIndex)
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<GameObject> roots = objects.FindAll(o => !o.destroyed && ReferenceEquals(o.transform.parent, null) && !o.keepOnLoad);
                if (roots.Count == 0)
                {
                    break;
                }
                foreach (GameObject root in roots)
                {
                    DestroyNow(root);
                }
            }
            Purge();
            Action build = SceneManager.Activate(buildIndex);
            Build(() =>
            {
                build();
                return null;
            });
        }

        // ---- Instantiate ----

        /// <summary>
        /// A prefab asset is built again by its builder. Anything else is deep-copied: objects,
        /// children and components, with references into the copied hierarchy pointed at the copies.
        /// </summary>
        internal static Object Clone(Object original)
        {
            // Only GameObjects can be copied: a Component original throws on this cast, whereas
            // Unity copies the component's whole object and returns the new component.
            GameObject source = (GameObject)original;
            if (source.prefabBuilder != null)
            {
                // The prefab is rebuilt from its builder, so changes made to the asset after it
                // was built are not carried into the copy, unlike Unity, which copies the asset as
                // it currently stands.
                return Build(source.prefabBuilder);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Build(() =>
            {
                GameObject root = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Transform)
                    {
                        CopyTransform((Transform)pair.Key, (Transform)pair.Value);
                    }
                    else if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                root.transform.localPosition = source.transform.position;
                root.transform.localRotation = source.transform.rotation;
                return root;
            });
            return map[original];
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.active = original.active;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                if (!c.destroyed && !(c is Transform))
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                    map[c] = made;
                    copy.Attach(made);
                }
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform)
            {
                ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
            }
        }

        /// <summary>Copies every instance field declared below Component.</summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            List<FieldInfo> fields;
            if (!fieldCache.TryGetValue(from.GetType(), out fields))
            {
                fields = new List<FieldInfo>();
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                }
                fieldCache[from.GetType()] = fields;
            }
            // Private and non-serialized fields are copied too, unlike Unity, which carries only
            // serialized fields into the copy.
            foreach (FieldInfo field in fields)
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        /// <summary>Objects in the copied hierarchy map to their copies; other values are kept as they are.</summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // Lists, arrays and other reference values that are not Objects end up shared between
            // the original and the copy, unlike Unity, which gives the copy its own serialized
            // lists and arrays.
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            return value;
        }
    }

    public static class Time
    {
        internal static double now;

        /// <summary>Game time in seconds; each frame adds 1/30 * timeScale.</summary>
        public static float time => (float)now;

        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>A running coroutine, as StartCoroutine returns it; yield it to wait for its end.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal int waitFrame;
        internal double waitUntil;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        public bool done { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
