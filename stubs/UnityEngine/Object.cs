// Stand-in for Unity's UnityEngine: Object, with Unity's null rules and the static create, destroy and find calls.
using System;
using System.Linq;

namespace UnityEngine;

public class Object
{
    static int nextId;
    internal int id = ++nextId;
    internal bool alive = true, dying;
    internal string m_Name;

    public string name
    {
        get => this is Component c ? c.go?.m_Name : m_Name;
        set { if (this is Component c) { if (c.go is not null) c.go.m_Name = value; } else m_Name = value; }
    }

    public override string ToString() => alive ? name + " (" + GetType().FullName + ")" : "null";
    public override int GetHashCode() => id;
    public override bool Equals(object other) => (other is null || other is Object) && this == other as Object;

    public static bool operator ==(Object a, Object b)
    {
        bool an = a is null || !a.alive, bn = b is null || !b.alive;
        return an || bn ? an && bn : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o is not null && o.alive;

    /// <summary>
    /// This is a memberwise copy, so reference fields stay shared with the original. Unity's
    /// Instantiate copies serialized fields into new instances.
    /// </summary>
    internal Object Copy()
    {
        var o = (Object)MemberwiseClone();
        o.id = ++nextId;
        o.m_Name = m_Name + "(Clone)";
        return o;
    }

    public static void Destroy(Object obj, float t = 0f)
    {
        if (obj is not null) EngineLoop.destroys.Add((obj, Time.t + t));
    }

    public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
    /// <summary>
    /// This has an empty body here, whereas in Unity it keeps the object alive across scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) { }

    public static T Instantiate<T>(T original) where T : Object =>
        (T)EngineLoop.Clone(original, null, false, default, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        (T)EngineLoop.Clone(original, null, true, position, rotation);
    public static T Instantiate<T>(T original, Transform parent) where T : Object =>
        (T)EngineLoop.Clone(original, parent, false, default, default);

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    public static Object[] FindObjectsOfType(Type type) => EngineLoop.Find(type);
}
