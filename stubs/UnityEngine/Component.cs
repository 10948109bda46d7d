// Stand-in for Unity's UnityEngine: Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject go;
    internal MethodInfo[] life;
    internal bool awoken, isOn, started, startQueued;

    // Only AddComponent and Instantiate attach a component; one made with new stays detached and == null.
    public Component() { alive = false; }

    public GameObject gameObject => go;
    public Transform transform => go?.m_Transform;
    public string tag { get => go?.tag; set => go.tag = value; }
    public bool CompareTag(string tag) => go.CompareTag(tag);
    public T GetComponent<T>() => go.GetComponent<T>();
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
}

public class Behaviour : Component
{
    internal bool m_Enabled = true;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled == value) return;
            m_Enabled = value;
            if (go is null || !awoken || !alive) return;
            if (value) EngineLoop.Wake(this); else EngineLoop.Sleep(this);
        }
    }

    public bool isActiveAndEnabled => isOn;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCo(this, routine);

    public void StopCoroutine(Coroutine routine)
    {
        if (routine is not null) EngineLoop.Finish(routine, false);
    }

    public void StopAllCoroutines() => EngineLoop.StopAll(this);
    public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, 0f);

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        // This throws ArgumentException; Unity throws UnityException with the same message.
        if (repeatRate <= 0.00001f) throw new ArgumentException("Invoke repeat rate has to be larger than 0.00001F");
        EngineLoop.AddInvoke(this, methodName, time, repeatRate);
    }

    public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.mb, this));
    public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.mb, this) && i.name == methodName);
    public static void print(object message) => Debug.Log(message);
}
