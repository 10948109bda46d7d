// Stand-in for Unity's UnityEngine: EngineLoop, the frame loop the host drives, and the engine's bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class EngineLoop
{
    const double Eps = 1e-5;
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly string[] lifeNames = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "FixedUpdate", "OnDisable", "OnDestroy" };
    static readonly Dictionary<Type, MethodInfo[]> lifeCache = new();
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Component> components = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<Invocation> invokes = new();
    internal static readonly List<(Object obj, double due)> destroys = new();
    static List<Component> starts = new();
    static double acc;
    static long tick;

    // Hooks for other parts of the stand-in: run after FixedUpdate in each fixed step, and on Reset.
    internal static event Action PhysicsStep, OnReset;

    public static bool QuitRequested { get; internal set; }
    public static List<Exception> LoggedExceptions { get; } = new();

    public static void PressKeys(params KeyCode[] keys) => Input.next.UnionWith(keys);

    public static void Run(float seconds)
    {
        double end = Time.ut + seconds - Eps;
        do Step(); while (Time.ut < end);
    }

    public static void Step()
    {
        // Every frame here lasts exactly 1/targetFrameRate seconds, or 1/60 when no rate is set.
        // For example, a target of 30 gives a dt of about 0.0333. Unity instead measures deltaTime
        // from the real time between frames.
        float dt = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;
        Time.frameCount++;
        Time.udt = dt;
        Time.dt = dt * Time.timeScale;
        Time.t += Time.dt;
        Time.ut += dt;
        (Input.down, Input.next) = (Input.next, Input.down);

        var ps = starts;
        starts = new List<Component>();
        ps.Sort((a, b) => a.id.CompareTo(b.id));
        foreach (var c in ps)
        {
            c.startQueued = false;
            if (c.alive && c.isOn && !c.started) { c.started = true; Call(c, 2); }
        }

        acc += Time.dt;
        // This runs every whole fixed step in the accumulated time, with no cap. Unity bounds
        // deltaTime by Time.maximumDeltaTime, which limits the fixed steps in one frame. For
        // example, with dt 0.05 and fixedDeltaTime 0.02, the first frame runs two steps and leaves
        // 0.01, the next runs three and leaves 0, and so on alternately.
        while (Time.fixedDeltaTime > 0f && acc + 1e-7 >= Time.fixedDeltaTime)
        {
            acc -= Time.fixedDeltaTime;
            Time.inFixed = true;
            RunAll(5);
            PhysicsStep?.Invoke();
            long mark = tick;
            foreach (var co in coroutines.ToArray()) if (!co.done && co.kind == 3 && co.tick <= mark) Advance(co);
            Time.inFixed = false;
        }

        RunAll(3);
        foreach (var inv in invokes.ToArray())
        {
            if (!invokes.Contains(inv) || Time.t + Eps < inv.due) continue;
            if (inv.rate > 0f) inv.due += inv.rate; else invokes.Remove(inv);
            if (!Send(inv.mb, inv.name, null, false))
                Debug.LogError("Trying to Invoke method: " + inv.mb.GetType().Name + "." + inv.name + " couldn't be called.");
        }
        int fc = Time.frameCount;
        foreach (var co in coroutines.ToArray())
            if (!co.done && co.frame < fc && (co.kind == 0 || co.kind == 1 && Time.t + Eps >= co.until || co.kind == 2 && Time.ut + Eps >= co.until))
                Advance(co);
        RunAll(4);

        var due = destroys.FindAll(d => Time.t + Eps >= d.due);
        destroys.RemoveAll(d => Time.t + Eps >= d.due);
        foreach (var d in due) DestroyNow(d.obj);
        components.RemoveAll(c => !c.alive);
        objects.RemoveAll(g => !g.alive);
        Input.down.Clear();
    }

    public static void Reset()
    {
        foreach (var c in components) c.alive = false;
        foreach (var g in objects) g.alive = false;
        foreach (var co in coroutines) co.done = true;
        components.Clear();
        objects.Clear();
        coroutines.Clear();
        invokes.Clear();
        destroys.Clear();
        starts.Clear();
        acc = 0;
        Time.t = Time.ut = 0;
        Time.dt = Time.udt = 0f;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        Time.frameCount = 0;
        Time.inFixed = false;
        Input.down.Clear();
        Input.next.Clear();
        Application.targetFrameRate = -1;
        QuitRequested = false;
        PlayerPrefs.Clear();
        LoggedExceptions.Clear();
        Random.InitState(12345);
        OnReset?.Invoke();
    }

    static void RunAll(int i)
    {
        foreach (var c in components.ToArray())
            if (c.life[i] is not null && c.alive && c.started && c.isOn) Call(c, i);
    }

    static MethodInfo[] Life(Type type)
    {
        if (lifeCache.TryGetValue(type, out var r)) return r;
        r = new MethodInfo[lifeNames.Length];
        for (int i = 0; i < r.Length; i++)
            for (var t = type; r[i] is null && t != typeof(Component); t = t.BaseType)
                r[i] = t.GetMethod(lifeNames[i], Members, null, Type.EmptyTypes, null);
        return lifeCache[type] = r;
    }

    static object Exec(MethodInfo m, object target, object[] args)
    {
        try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e) { Debug.LogException(e); return null; }
    }

    static void Call(Component c, int i)
    {
        var m = c.life[i];
        // Any lifecycle method here that returns an IEnumerator runs as a coroutine. Unity allows
        // this for Start but rejects it for Awake and Update.
        if (m is not null && Exec(m, c, null) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
    }

    // Calls the named method, public or private, with the argument when it takes one, else without.
    internal static bool Send(object target, string name, object arg, bool withArg)
    {
        MethodInfo none = null;
        for (var t = target.GetType(); t is not null; t = t.BaseType)
            foreach (var m in t.GetMethods(Members))
            {
                if (m.Name != name) continue;
                var p = m.GetParameters();
                if (p.Length == 0) none ??= m;
                else if (withArg && p.Length == 1 && (arg is null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)))
                {
                    Exec(m, target, new[] { arg });
                    return true;
                }
            }
        if (none is null) return false;
        Exec(none, target, null);
        return true;
    }

    internal static void Attach(GameObject g, Component c)
    {
        c.go = g;
        c.alive = true;
        c.life = Life(c.GetType());
        g.comps.Add(c);
        components.Add(c);
    }

    internal static void Wake(Component c)
    {
        if (!c.awoken) { c.awoken = true; Call(c, 0); }
        if (!c.alive || c.isOn || c is Behaviour { m_Enabled: false } || !c.go.alive || !c.go.activeInHierarchy) return;
        c.isOn = true;
        if (!c.started && !c.startQueued) { c.startQueued = true; starts.Add(c); }
        Call(c, 1);
    }

    internal static void Sleep(Component c)
    {
        if (!c.isOn) return;
        c.isOn = false;
        Call(c, 6);
    }

    internal static void Activate(GameObject g)
    {
        foreach (var c in g.comps.ToArray()) if (c.alive && g.alive && g.activeInHierarchy) Wake(c);
        foreach (var t in g.m_Transform.children.ToArray()) if (t.go.m_Active && g.alive && g.activeInHierarchy) Activate(t.go);
    }

    internal static void Deactivate(GameObject g)
    {
        foreach (var c in g.comps.ToArray())
        {
            Sleep(c);
            if (c is MonoBehaviour m) StopAll(m);
        }
        foreach (var t in g.m_Transform.children.ToArray()) Deactivate(t.go);
    }

    static void Kill(Component c)
    {
        if (!c.alive || c.dying) return;
        c.dying = true;
        Sleep(c);
        if (c.awoken) Call(c, 7);
        if (c is MonoBehaviour m) { StopAll(m); m.CancelInvoke(); }
        c.alive = false;
    }

    internal static void DestroyNow(Object o)
    {
        if (o is null || !o.alive || o.dying) return;
        if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
        if (o is Component c) { Kill(c); Drop(c.go.comps, c); return; }
        if (o is GameObject g)
        {
            g.dying = true;
            foreach (var k in g.comps.ToArray()) Kill(k);
            foreach (var t in g.m_Transform.children.ToArray()) DestroyNow(t.go);
            if (g.m_Transform.m_Parent is not null) Drop(g.m_Transform.m_Parent.children, g.m_Transform);
        }
        o.alive = false;
    }

    internal static void Drop<T>(List<T> list, T item) where T : class
    {
        int i = list.FindIndex(e => ReferenceEquals(e, item));
        if (i >= 0) list.RemoveAt(i);
    }

    internal static Object[] Find(Type type)
    {
        var r = new List<Object>();
        if (type.IsAssignableFrom(typeof(GameObject))) r.AddRange(objects.Where(g => g.alive && g.activeInHierarchy));
        r.AddRange(components.Where(c => c.alive && type.IsInstanceOfType(c) && c.go.activeInHierarchy));
        return r.ToArray();
    }

    internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate) =>
        invokes.Add(new Invocation { mb = mb, name = name, due = Time.t + time, rate = rate });

    internal static Coroutine StartCo(MonoBehaviour mb, IEnumerator routine)
    {
        // A null routine gives null here, while Unity's StartCoroutine throws
        // NullReferenceException.
        if (routine is null) return null;
        if (!mb.alive || !mb.go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = mb };
        co.stack.Push(routine);
        coroutines.Add(co);
        Advance(co);
        return co;
    }

    internal static void StopAll(MonoBehaviour mb)
    {
        foreach (var co in coroutines.ToArray()) if (ReferenceEquals(co.owner, mb)) Finish(co, false);
    }

    internal static void Finish(Coroutine co, bool wakeWaiters)
    {
        if (co.done) return;
        co.done = true;
        coroutines.Remove(co);
        if (wakeWaiters)
            foreach (var w in coroutines.ToArray()) if (!w.done && w.kind == 4 && ReferenceEquals(w.waitOn, co)) Advance(w);
    }

    static void Advance(Coroutine co)
    {
        while (!co.done)
        {
            var e = co.stack.Peek();
            bool more;
            try { more = e.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); Finish(co, true); return; }
            if (co.done) return;
            if (!more)
            {
                co.stack.Pop();
                if (co.stack.Count == 0) { Finish(co, true); return; }
                continue;
            }
            co.frame = Time.frameCount;
            co.tick = ++tick;
            switch (e.Current)
            {
                case WaitForSeconds w: co.kind = 1; co.until = Time.t + w.seconds; return;
                case WaitForSecondsRealtime w: co.kind = 2; co.until = Time.ut + w.seconds; return;
                case WaitForFixedUpdate: co.kind = 3; return;
                case Coroutine c when !c.done: co.kind = 4; co.waitOn = c; return;
                case Coroutine: continue;
                case IEnumerator n: co.stack.Push(n); continue;
                default: co.kind = 0; return;
            }
        }
    }

    internal static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
    {
        if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
        var src = original as GameObject ?? (original as Component)?.go;
        if (src is null) return original.Copy();
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var root = CloneTree(src, map);
        root.m_Name = src.m_Name + "(Clone)";
        foreach (var kv in map)
        {
            if (kv.Key is not Component c || c is Transform) continue;
            if (c is Behaviour b) ((Behaviour)kv.Value).m_Enabled = b.m_Enabled;
            CopyFields(c, kv.Value, map, 0);
        }
        var rt = root.m_Transform;
        if (parent is not null) { rt.m_Parent = parent; parent.children.Add(rt); }
        else if (place) { rt.lp = pos; rt.lr = rot; }
        else { rt.lp = src.m_Transform.position; rt.lr = src.m_Transform.rotation; }
        if (root.activeInHierarchy) Activate(root);
        return original is GameObject ? root : (Object)map[original];
    }

    static GameObject CloneTree(GameObject s, Dictionary<object, object> map)
    {
        var st = s.m_Transform;
        var g = new GameObject(s.m_Name, st is RectTransform) { tag = s.tag, layer = s.layer, m_Active = s.m_Active };
        var t = g.m_Transform;
        (t.lp, t.lr, t.ls) = (st.lp, st.lr, st.ls);
        map[s] = g;
        map[st] = t;
        foreach (var c in s.comps)
        {
            if (!c.alive || c is Transform) continue;
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            Attach(g, n);
            map[c] = n;
        }
        foreach (var ch in st.children)
        {
            var cg = CloneTree(ch.go, map);
            cg.m_Transform.m_Parent = t;
            t.children.Add(cg.m_Transform);
        }
        return g;
    }

    // Unity's serialization: public or [SerializeField] fields (every field of the engine's own types).
    static void CopyFields(object s, object d, Dictionary<object, object> map, int depth)
    {
        for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(Members))
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || t.Assembly == typeof(Object).Assembly || f.IsDefined(typeof(SerializeField))) && Ser(f.FieldType))
                    f.SetValue(d, Copy(f.GetValue(s), f.FieldType, map, depth));
    }

    static bool Ser(Type t) =>
        t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
        || t.IsArray && t.GetArrayRank() == 1 && Ser(t.GetElementType())
        || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Ser(t.GetGenericArguments()[0])
        || t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

    static object Copy(object v, Type t, Dictionary<object, object> map, int depth)
    {
        if (v is null || t.IsValueType || v is string) return v;
        if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
        if (v is Array a)
        {
            var et = t.GetElementType();
            var n = Array.CreateInstance(et, a.Length);
            for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), et, map, depth), i);
            return n;
        }
        if (v is IList l)
        {
            var et = t.GetGenericArguments()[0];
            var n = (IList)Activator.CreateInstance(t);
            foreach (var e in l) n.Add(Copy(e, et, map, depth));
            return n;
        }
        if (depth >= 10) return null;
        var o = Activator.CreateInstance(v.GetType(), true);
        CopyFields(v, o, map, depth + 1);
        return o;
    }
}

internal sealed class Invocation
{
    internal MonoBehaviour mb;
    internal string name;
    internal double due;
    internal float rate;
}
