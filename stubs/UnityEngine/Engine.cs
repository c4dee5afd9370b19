// A plain stand-in for the Unity engine (not Unity): the host entry, the frame loop, the lifecycle
// messages, coroutines, Instantiate's copies, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> roots = new List<GameObject>();
        static List<GameObject> loadingRoots;
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        internal static string activeScene = "";
        internal static int frame;

        internal static List<GameObject> Roots { get { return roots; } }

        // the host's entry: one frame of the given seconds
        public static void Frame(float seconds)
        {
            frame++;
            Time.Advance(seconds);
            // Start before the first Update, also for what another Start enabled
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in Behaviours())
                    if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                    {
                        any = mb.started = true;
                        if (Call(mb, "Start", null) is IEnumerator e) StartCoroutine(mb, e);
                    }
            }
            // A frame here runs only Start, Update, coroutine steps and LateUpdate, then the
            // end-of-frame destroys and scene load; Unity's FixedUpdate, physics, OnGUI and
            // rendering calls have no counterpart in this stub.
            foreach (var mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update", null);
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.lastStep != frame && co.Ready()) Step(co);
            coroutines.RemoveAll(c => c.done);
            foreach (var mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null);
            EndOfFrame();
            Input.EndFrame();
        }

        // loads a scene now, built by the given action, or by the host's sceneLoaded handlers
        public static bool Load(string name, Action build = null)
        {
            var built = loadingRoots = new List<GameObject>();
            try
            {
                if (build != null) build();
                else SceneManager.RaiseLoaded(name);
            }
            finally { loadingRoots = null; }
            if (built.Count == 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return false;
            }
            foreach (var go in roots.ToArray()) DestroyNow(go);
            roots = built;
            activeScene = name;
            foreach (var go in roots.ToArray()) Awaken(go);
            return true;
        }

        // forgets every object and the clock: each test starts afresh
        public static void Reset()
        {
            foreach (var go in Walk(true)) MarkDestroyed(go);
            roots = new List<GameObject>();
            pendingDestroy.Clear();
            coroutines.Clear();
            pendingScene = null;
            activeScene = "";
            Time.Reset();
            Input.EndFrame();
            Application.quitRequested = false;
        }

        static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        // hierarchy order, every object or only active ones
        public static IEnumerable<GameObject> Walk(bool includeInactive)
        {
            var result = new List<GameObject>();
            foreach (var r in roots.ToArray()) WalkInto(r, includeInactive, result);
            return result;
        }
        static void WalkInto(GameObject go, bool includeInactive, List<GameObject> result)
        {
            if (go.destroyed || (!includeInactive && !go.activeSelf)) return;
            result.Add(go);
            foreach (var c in go.transform.children.ToArray()) WalkInto(c.gameObject, includeInactive, result);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Walk(false))
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static void Register(GameObject go)
        {
            var list = loadingRoots ?? roots;
            if (!list.Contains(go)) list.Add(go);
        }
        internal static void Unroot(GameObject go)
        {
            roots.Remove(go);
            if (loadingRoots != null) loadingRoots.Remove(go);
        }

        // ---- lifecycle ----
        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                m = null;
                for (var t = mb.GetType(); t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
                methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static void Awaken(GameObject go)
        {
            if (loadingRoots != null || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                {
                    if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
                    if (mb.enabled && !mb.enabledCalled && go.activeInHierarchy) Enable(mb);
                }
            foreach (var child in go.transform.children.ToArray()) Awaken(child.gameObject);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            mb.enabledCalled = true;
            Call(mb, "OnEnable", null);
        }
        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Call(mb, "OnDisable", null);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    StopCoroutines(mb);
                    Disable(mb);
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after) return;
            if (after) Awaken(go);
            else Deactivate(go);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            Serialization.FillDefaults(c);
            go.components.Add(c);
            if (c is MonoBehaviour mb && go.activeInHierarchy && loadingRoots == null)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
                if (mb.enabled && go.activeInHierarchy) Enable(mb);
            }
            return c;
        }

        // ---- destroy ----
        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // A Transform passed to Destroy skips the component branch below and is only marked
            // destroyed while staying on its object; Unity refuses to destroy a Transform and logs
            // an error instead.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true)) if (mb.awoken) Call(mb, "OnDestroy", null);
                var t = go.transform;
                if (t.parentTransform != null) t.parentTransform.children.Remove(t);
                else Unroot(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (c.go.activeInHierarchy) Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy", null);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines)
                if (co.owner == owner && co.root == routine) co.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
                if (co.owner == owner) co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.lastStep = frame;
            co.wait = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                if (!top.MoveNext())
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                co.wait = y;
                return;
            }
        }

        // ---- Instantiate ----
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            // An original that is neither a GameObject nor a Component, such as a
            // ScriptableObject, comes back as the same object in this stub, whereas Unity's
            // Instantiate returns a new copy.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    Serialization.CopyFields(from, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            Awaken(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var loading = loadingRoots;
            var copy = new GameObject(source.name);
            if (!source.activeSelf) copy.SetActive(false);
            var st = (RectTransform)source.transform;
            var ct = (RectTransform)copy.transform;
            ct.localPosition = st.localPosition; ct.localScale = st.localScale; ct.rotation = st.rotation;
            ct.sizeDelta = st.sizeDelta; ct.pivot = st.pivot;
            map[source] = copy;
            map[st] = ct;
            // the copy is put together unawakened, then awakened once whole
            loadingRoots = loading ?? new List<GameObject>();
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                var cg = CloneTree(child.gameObject, map);
                Unroot(cg);
                cg.transform.parentTransform = ct;
                ct.children.Add(cg.transform);
            }
            if (loading == null) { loadingRoots = null; Unroot(copy); roots.Add(copy); }
            return copy;
        }
    }

    // Unity's loader and Instantiate: serialized fields (public or [SerializeField])
    static class Serialization
    {
        /// <summary>
        /// Any public or [SerializeField] instance field is taken whatever its type, leaving out
        /// only readonly, [NonSerialized] and delegate fields; Unity's serializer also skips
        /// dictionaries and classes without [Serializable], so copies made here can carry values a
        /// real clone would not.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // null strings, lists, arrays, events and [Serializable] classes get a value, as Unity's loader leaves them
        public static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                    else if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) value = Activator.CreateInstance(t, true);
                    else if (IsSerializableClass(t)) value = Activator.CreateInstance(t, true);
                    if (value != null) f.SetValue(target, value);
                }
                if (value != null && (IsSerializableClass(t) || (t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false)))
                    && !typeof(UnityEventBase).IsAssignableFrom(t))
                {
                    FillDefaults(value, depth + 1);
                    if (t.IsValueType) f.SetValue(target, value);
                }
            }
        }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
            if (value is UnityEventBase ev) return ev.Copy();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(Copy(item, map));
                return copy;
            }
            // Dictionaries are copied entry by entry with keys and values remapped; Unity does not
            // serialize dictionary fields, so there a clone keeps whatever its own constructor or
            // initializer gave.
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(t, true);
                foreach (DictionaryEntry e in dict) copy[Copy(e.Key, map)] = Copy(e.Value, map);
                return copy;
            }
            if (t.IsValueType)
            {
                object boxed = value;
                CopyFields(value, boxed, map);
                return boxed;
            }
            if (IsSerializableClass(t))
            {
                var copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            // A class that fails IsSerializableClass comes back as the same reference, so original
            // and clone share one instance; Unity leaves a field of a class without [Serializable]
            // at the clone's own initial value.
            return value;
        }
    }
}
