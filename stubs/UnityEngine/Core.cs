// Stand-in for UnityEngine (engine core): Object with Unity's null, GameObject, components, lifecycle, transforms, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string m_name = "";

        public string name
        {
            get => this is Component c && c.go != null ? c.go.name : m_name;
            set { if (this is Component c && c.go != null) c.go.name = value; else m_name = value; }
        }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && destroyed);
        public override int GetHashCode() => id;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) World.pendingDestroy.Add((obj, Time.timeD + t)); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            // A child object is left unchanged without any message; Unity logs a warning that
            // DontDestroyOnLoad only works for root objects.
            if (go != null && go.tr.p == null) go.dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type) => World.FindAll(type).FirstOrDefault();

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true, null);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal RectTransform tr;
        internal bool activeSelfF = true, asset, dontDestroy;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool root)
        {
            this.name = name;
            asset = World.assetScope > 0;
            // Every GameObject gets a RectTransform here; in Unity a new GameObject has a plain
            // Transform, and GetComponent<RectTransform> on it gives null.
            tr = new RectTransform { go = this };
            comps.Add(tr);
            World.all.Add(this);
            if (root && !asset) World.roots.Add(tr);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        public bool activeSelf => activeSelfF;
        public bool activeInHierarchy => !destroyed && !asset && activeSelfF && (tr.p == null || tr.p.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfF == value) return;
            activeSelfF = value;
            World.Sync(this);
        }
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return tr;
            var c = World.Create(type, this);
            World.Sync(this, c);
            return c;
        }

        internal Component Find(Type t) { foreach (var c in comps) if (t.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t)
        {
            var c = Find(t);
            // a part of the scene nobody built: an engine component is made blank on demand
            if (c == null && !destroyed && World.IsPlaceholderType(t)) c = AddComponent(t);
            // Unity's GetComponent gives null for a component the object lacks instead of adding
            // one.
            return c;
        }
        public T[] GetComponents<T>() => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g) { if (!includeInactive && !g.activeInHierarchy) return; list.AddRange(g.GetComponents<T>()); foreach (var k in g.tr.kids.ToArray()) Walk(k.go); }
            Walk(this);
            return list.ToArray();
        }
        public T GetComponentInParent<T>() { for (Transform t = tr; t != null; t = t.p) { var c = t.go.GetComponents<T>(); if (c.Length > 0) return c[0]; } return default; }

        /// <summary>
        /// Unity returns null when no active object matches the name or path; this stub creates the
        /// missing object, and any missing children along the path, as blanks.
        /// </summary>
        public static GameObject Find(string name) => World.FindPath(name);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledF = true;
        public bool enabled { get => enabledF; set { if (enabledF == value) return; enabledF = value; if (go != null) World.Sync(go, this); } }
        public bool isActiveAndEnabled => enabledF && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onState;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var r = Lifecycle.Call(this, methodName, value == null ? null : new[] { value }, false) as IEnumerator;
            return r == null ? null : Coroutines.Start(this, r, methodName);
        }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => World.invokes.Add(new World.Invocation { owner = this, method = methodName, due = Time.timeD + time, rate = -1 });
        public void CancelInvoke(string methodName) => World.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }

    public enum Space { Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Transform parent { get => p; set => SetParent(value, true); }
        public int childCount => kids.Count;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value.Normalized(); }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => p == null ? lp : p.TransformPoint(lp); set => lp = p == null ? value : p.InverseTransformPoint(value); }
        public Quaternion rotation { get => p == null ? lr : p.rotation * lr; set => lr = (p == null ? value : Quaternion.Inverse(p.rotation) * value).Normalized(); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 v) => position + rotation * Vector3.Scale(lossyScale, v);
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (w - position);
            return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == p) return;
            for (var t = newParent; t != null; t = t.p) if (t == this) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            Siblings().Remove(this);
            p = newParent;
            Siblings().Add(this);
            if (newParent != null && newParent.go.asset != go.asset) World.SetAsset(this, newParent.go.asset);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var s = newParent == null ? Vector3.one : newParent.lossyScale;
                ls = new Vector3(s.x != 0 ? ws.x / s.x : ws.x, s.y != 0 ? ws.y / s.y : ws.y, s.z != 0 ? ws.z / s.z : ws.z);
            }
            World.Sync(go);
        }
        internal List<Transform> Siblings() => p != null ? p.kids : go.asset || destroyed ? World.none : World.roots;
        public void SetAsFirstSibling() { var s = Siblings(); s.Remove(this); s.Insert(0, this); }

        // a child that nobody built is made blank, once, under the asked name
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                // Unity's Transform.Find returns null for a missing child; here a blank child is
                // added instead, so the result is never null.
                t = t.kids.FirstOrDefault(k => k.go.name == part) ?? World.Blank(part, t);
            }
            return t;
        }
        public Transform GetChild(int index)
        {
            // Unity also throws for an index at or past childCount; here such an index adds blank
            // children until it exists.
            if (index < 0) throw new UnityException("Transform child out of bounds");
            while (kids.Count <= index) World.Blank("GameObject", this);
            return kids[index];
        }
        public IEnumerator GetEnumerator() { for (int i = 0; i < kids.Count; i++) yield return kids[i]; }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 amin = new Vector2(0.5f, 0.5f), amax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        Vector2 ParentSize => p is RectTransform r ? r.rect.size : Vector2.zero;
        Vector2 AnchorRef
        {
            get
            {
                if (!(p is RectTransform r)) return Vector2.zero;
                Rect pr = r.rect;
                var a = new Vector2(Mathf.LerpUnclamped(amin.x, amax.x, pivot.x), Mathf.LerpUnclamped(amin.y, amax.y, pivot.y));
                return pr.position + Vector2.Scale(a, pr.size);
            }
        }
        public Vector2 anchoredPosition
        {
            get => (Vector2)lp - AnchorRef;
            set { var a = AnchorRef; lp = new Vector3(value.x + a.x, value.y + a.y, lp.z); }
        }
        public Vector2 anchorMin { get => amin; set { var a = anchoredPosition; amin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get => amax; set { var a = anchoredPosition; amax = value; anchoredPosition = a; } }
        public Rect rect
        {
            get
            {
                var s = sizeDelta + Vector2.Scale(amax - amin, ParentSize);
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        internal void CopyLayout(RectTransform o) { amin = o.amin; amax = o.amax; sizeDelta = o.sizeDelta; pivot = o.pivot; }
    }

    public class UnityException : Exception { public UnityException(string m) : base(m) { } }

    // Finds and calls Unity's magic methods by name (private ones too), as the engine does
    static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (cache.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && (args < 0 || x.GetParameters().Length == args) && !x.ContainsGenericParameters);
            return cache[(type, name, args)] = m;
        }
        internal static bool Has(MonoBehaviour b, string name) => Method(b.GetType(), name, -1) != null;

        // calls the method; an IEnumerator answer becomes a coroutine when asked (Start, Invoke)
        internal static object Call(MonoBehaviour b, string name, object[] args, bool runCoroutine = true)
        {
            var m = Method(b.GetType(), name, args?.Length ?? 0) ?? (args == null ? Method(b.GetType(), name, 1) : null);
            if (m == null) return null;
            if (args == null && m.GetParameters().Length == 1) args = new[] { m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null };
            try
            {
                var r = m.Invoke(m.IsStatic ? null : b, args);
                if (runCoroutine && r is IEnumerator e) Coroutines.Start(b, e, name);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }

    static class World
    {
        internal static readonly List<Transform> roots = new List<Transform>(), none = new List<Transform>();
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int assetScope, suspend;
        internal class Invocation { public MonoBehaviour owner; public string method; public double due; public float rate; }

        static readonly Assembly engine = typeof(World).Assembly;
        internal static bool IsPlaceholderType(Type t) =>
            t.Assembly == engine && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component);

        internal static Component Create(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.comps.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider2D col) colliders.Add(col);
            return c;
        }

        internal static Transform Blank(string name, Transform parent)
        {
            var g = new GameObject(name, false) { asset = parent.go.asset };
            g.tr.p = parent;
            parent.kids.Add(g.tr);
            return g.tr;
        }

        internal static void SetAsset(Transform t, bool asset) { t.go.asset = asset; foreach (var k in t.kids) SetAsset(k, asset); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<Transform>();
            foreach (var r in roots.ToArray().Reverse()) stack.Push(r);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.destroyed) continue;
                yield return t.go;
                for (int i = t.kids.Count - 1; i >= 0; i--) stack.Push(t.kids[i]);
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var g in SceneObjects().ToList())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.comps.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        internal static GameObject FindPath(string path)
        {
            var parts = path.Split('/').Where(s => s.Length > 0).ToArray();
            if (parts.Length == 0) return null;
            if (parts.Length == 1 && !path.StartsWith("/"))
            {
                var hit = SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == parts[0]);
                if (hit != null) return hit;
                if (SceneObjects().Any(g => g.name == parts[0])) return null;   // there but inactive: Unity answers null
                return new GameObject(parts[0]);
            }
            foreach (var r in roots.ToArray())
            {
                if (r.go.name != parts[0] || !r.go.activeInHierarchy) continue;
                var t = r;
                for (int i = 1; t != null && i < parts.Length; i++) t = t.kids.FirstOrDefault(k => k.go.name == parts[i] && k.go.activeSelf);
                if (t != null) return t.go;
            }
            // not found among active objects: it is made blank where nobody built it
            var root = roots.FirstOrDefault(r => r.go.name == parts[0]);
            if (root != null && !root.go.activeSelf) return null;
            var cur = root ?? new GameObject(parts[0]).tr;
            for (int i = 1; i < parts.Length; i++)
            {
                var k = cur.kids.FirstOrDefault(x => x.go.name == parts[i]);
                if (k != null && !k.go.activeSelf) return null;
                cur = k ?? Blank(parts[i], cur);
            }
            return cur.go;
        }

        // brings each script's Awake/OnEnable/OnDisable in line with its object's state
        internal static void Sync(GameObject go, Component only = null)
        {
            if (suspend > 0 || go.destroyed) return;
            foreach (var c in go.comps.ToArray())
            {
                if (only != null && c != only) continue;
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (go.activeInHierarchy && !b.awoken) { b.awoken = true; Lifecycle.Call(b, "Awake", null); if (b.destroyed || go.destroyed) continue; }
                    bool on = go.activeInHierarchy && b.enabledF && b.awoken;
                    if (on && !b.onState) { b.onState = true; Lifecycle.Call(b, "OnEnable", null); }
                    else if (!on && b.onState) { b.onState = false; Lifecycle.Call(b, "OnDisable", null); }
                    if (!go.activeInHierarchy) b.StopAllCoroutines();
                }
            }
            if (only != null) return;
            foreach (var k in go.tr.kids.ToArray()) if (!k.destroyed && k.p == go.tr) Sync(k.go);
        }

        internal static void SyncAll() { foreach (var r in roots.ToArray()) Sync(r.go); }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) DestroyTrees(new[] { go });
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.onState) { b.onState = false; Lifecycle.Call(b, "OnDisable", null); }
                    if (b.awoken) Lifecycle.Call(b, "OnDestroy", null);
                }
                c.go.comps.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        // every script of the trees is disabled, then every one destroyed, as in a scene's unload
        internal static void DestroyTrees(GameObject[] tops)
        {
            var list = new List<GameObject>();
            void Collect(Transform t) { list.Add(t.go); foreach (var k in t.kids) Collect(k); }
            foreach (var top in tops) Collect(top.tr);
            foreach (var g in list) foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray())
                    if (b.onState) { b.onState = false; Lifecycle.Call(b, "OnDisable", null); }
            foreach (var g in list) foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray())
                    if (b.awoken && !b.destroyed) Lifecycle.Call(b, "OnDestroy", null);
            foreach (var top in tops) top.tr.Siblings().Remove(top.tr);
            foreach (var g in list)
            {
                foreach (var c in g.comps.ToArray()) Forget(c);
                g.destroyed = true;
                all.Remove(g);
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b) { b.StopAllCoroutines(); invokes.RemoveAll(i => ReferenceEquals(i.owner, b)); behaviours.RemoveAll(x => ReferenceEquals(x, b)); }
            if (c is Collider2D col) colliders.RemoveAll(x => ReferenceEquals(x, col));
        }

        internal static void Clear()
        {
            foreach (var g in all) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            all.Clear(); roots.Clear(); behaviours.Clear(); colliders.Clear(); pendingDestroy.Clear(); invokes.Clear();
            Coroutines.all.Clear();
            assetScope = suspend = 0;
        }
    }

    // Object.Instantiate: copies the tree and the serialized fields, references inside the tree pointing into the copy
    static class Cloner
    {
        static readonly object Skip = new object();
        static readonly HashSet<Type> internals = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? at)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)CopyPlain(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            World.suspend++;
            GameObject root;
            try
            {
                root = Build(srcGo, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                root.name = srcGo.name + "(Clone)";
                var st = srcGo.tr;
                bool asset = parent != null ? parent.go.asset : World.assetScope > 0;
                World.SetAsset(root.tr, asset);
                if (parent != null) { root.tr.p = parent; parent.kids.Add(root.tr); }
                else if (!asset) World.roots.Add(root.tr);
                if (at.HasValue) { root.tr.position = at.Value.Item1; root.tr.rotation = at.Value.Item2; }
                else if (worldStays) { root.tr.position = st.position; root.tr.rotation = st.rotation; }
            }
            finally { World.suspend--; }
            World.Sync(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false) { activeSelfF = src.activeSelfF, tag = src.tag, layer = src.layer };
            map[src] = g;
            map[src.tr] = g.tr;
            g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
            g.tr.CopyLayout(src.tr);
            foreach (var c in src.comps)
                if (!(c is Transform) && !c.destroyed) { var n = World.Create(c.GetType(), g); map[c] = n; if (c is Behaviour b) ((Behaviour)n).enabledF = b.enabledF; }
            foreach (var k in src.tr.kids)
            {
                if (k.destroyed) continue;
                var kc = Build(k.go, map);
                kc.tr.p = g.tr;
                g.tr.kids.Add(kc.tr);
            }
            return g;
        }

        static bool Serialized(FieldInfo f, bool engineType) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) &&
            (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && !internals.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                bool eng = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, eng)) continue;
                    var v = Map(f.GetValue(from), map, eng);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        static object Map(object v, Dictionary<object, object> map, bool eng)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                // Delegate fields are carried over to the copy and rebound to it when their target
                // is in the tree; Unity does not serialize delegates, so its copy keeps the
                // field's initial value.
                case Delegate d:
                    if (d.Target is Object t && map.TryGetValue(t, out var nt)) return Delegate.CreateDelegate(d.GetType(), nt, d.Method);
                    return d;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) { var e = Map(a.GetValue(i), map, eng); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                map[v] = nl;
                foreach (var e in (IList)v) { var x = Map(e, map, eng); nl.Add(x == Skip ? null : x); }
                return nl;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && type.Namespace?.StartsWith("System") != true)
                return CopyPlain(v, map, eng || type.Assembly == typeof(Object).Assembly);
            return Skip;   // not serialized by Unity: the copy keeps its own initial value
        }

        static object CopyPlain(object v, Dictionary<object, object> map, bool eng)
        {
            var type = v.GetType();
            object n;
            try { n = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
            map[v] = n;
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool e2 = eng || t.Assembly == typeof(Object).Assembly;
                    if (!Serialized(f, e2)) continue;
                    var x = Map(f.GetValue(v), map, e2);
                    if (x != Skip) f.SetValue(n, x);
                }
            return n;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
}
