// Stand-in for Unity's UnityEngine: GameObject, holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> comps = new();
    internal Transform m_Transform;
    internal bool m_Active = true;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false) { }

    public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
    {
        foreach (var t in components)
            if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
    }

    internal GameObject(string name, bool rect)
    {
        m_Name = name;
        m_Transform = rect ? new RectTransform() : new Transform();
        EngineLoop.Attach(this, m_Transform);
        EngineLoop.objects.Add(this);
    }

    /// <summary>
    /// Any string is accepted as a tag here, while Unity throws for a tag not defined in the
    /// project.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }
    public Transform transform => m_Transform;
    public bool activeSelf => m_Active;
    public bool activeInHierarchy => m_Active && (m_Transform.m_Parent is null || m_Transform.m_Parent.go.activeInHierarchy);
    public bool CompareTag(string tag) => this.tag == tag;

    public void SetActive(bool value)
    {
        if (m_Active == value || !alive) return;
        bool was = activeInHierarchy;
        m_Active = value;
        if (was == activeInHierarchy) return;
        if (value) EngineLoop.Activate(this); else EngineLoop.Deactivate(this);
    }

    public T GetComponent<T>()
    {
        foreach (var c in comps) if (c.alive && c is T t) return t;
        return default;
    }

    public Component GetComponent(Type type) => comps.FirstOrDefault(c => c.alive && type.IsInstanceOfType(c));
    public T[] GetComponents<T>() => comps.Where(c => c.alive).OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var r = new List<T>();
        if (includeInactive || activeInHierarchy) Collect(r, includeInactive);
        return r.ToArray();
    }

    void Collect<T>(List<T> r, bool inc)
    {
        foreach (var c in comps) if (c.alive && c is T t) r.Add(t);
        foreach (var ch in m_Transform.children) if (inc || ch.go.m_Active) ch.go.Collect(r, inc);
    }

    public T GetComponentInParent<T>(bool includeInactive = false)
    {
        for (var t = m_Transform; t is not null; t = t.m_Parent)
        {
            if (!includeInactive && !t.go.activeInHierarchy) continue;
            var c = t.go.GetComponent<T>();
            if (c != null) return c;
        }
        return default;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType)
    {
        if (typeof(Transform).IsAssignableFrom(componentType))
            return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
        foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var t in new[] { r.m_Type0, r.m_Type1 })
                if (t is not null && !t.IsAbstract && GetComponent(t) is null) AddComponent(t);
        var c = (Component)Activator.CreateInstance(componentType, true);
        EngineLoop.Attach(this, c);
        if (activeInHierarchy) EngineLoop.Wake(c);
        return c;
    }

    /// <summary>
    /// A message that no component takes is silently ignored here. Unity's default
    /// SendMessageOptions.RequireReceiver logs an error instead.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        foreach (var c in comps.ToArray())
            if (c.alive && c is MonoBehaviour) EngineLoop.Send(c, methodName, value, true);
    }
}
