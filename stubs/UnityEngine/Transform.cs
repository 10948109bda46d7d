// Stand-in for Unity's UnityEngine: Transform with a parent/child hierarchy, and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;
    internal Transform m_Parent;
    internal readonly List<Transform> children = new();

    internal Transform() { }

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

    public Vector3 position
    {
        get => m_Parent is null ? lp : m_Parent.TransformPoint(lp);
        set => lp = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => m_Parent is null ? lr : m_Parent.rotation * lr;
        set => lr = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => m_Parent is null ? ls : Vector3.Scale(m_Parent.lossyScale, ls);
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;
    public Transform parent { get => m_Parent; set => SetParent(value, true); }
    public Transform root => m_Parent is null ? this : m_Parent.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Walks a copy of the child list, so detaching children inside a foreach still visits every
    /// original child; Unity's enumerator reads the live list by index and skips some.
    /// </summary>
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public Vector3 TransformPoint(Vector3 position)
    {
        position = lp + lr * Vector3.Scale(ls, position);
        return m_Parent is null ? position : m_Parent.TransformPoint(position);
    }

    public Vector3 InverseTransformPoint(Vector3 position)
    {
        if (m_Parent is not null) position = m_Parent.InverseTransformPoint(position);
        return Div(Quaternion.Inverse(lr) * (position - lp), ls);
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

    public void LookAt(Vector3 worldPosition)
    {
        var d = worldPosition - position;
        if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
    }

    public void LookAt(Transform target) => LookAt(target.position);
    public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);

    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        if (ReferenceEquals(parent, m_Parent)) return;
        for (var t = parent; t is not null; t = t.m_Parent) if (ReferenceEquals(t, this)) return;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        bool was = go.activeInHierarchy;
        if (m_Parent is not null) EngineLoop.Drop(m_Parent.children, this);
        m_Parent = parent;
        parent?.children.Add(this);
        if (worldPositionStays)
        {
            position = wp;
            rotation = wr;
            ls = parent is null ? ws : Div(ws, parent.lossyScale);
        }
        if (was == go.activeInHierarchy) return;
        if (was) EngineLoop.Deactivate(go); else EngineLoop.Activate(go);
    }

    static Vector3 Div(Vector3 a, Vector3 b) =>
        new(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
}

public class RectTransform : Transform
{
    internal RectTransform() { }
}
