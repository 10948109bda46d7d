// Stand-in for Unity's UnityEngine: the attributes the scripts put on classes and fields.
using System;

namespace UnityEngine;

public sealed class SerializeField : Attribute { }
public sealed class HideInInspector : Attribute { }
public sealed class ExecuteInEditMode : Attribute { }
public abstract class PropertyAttribute : Attribute { }

public sealed class HeaderAttribute : PropertyAttribute
{
    public readonly string header;
    public HeaderAttribute(string header) { this.header = header; }
}

public sealed class RangeAttribute : PropertyAttribute
{
    public readonly float min, max;
    public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public Type m_Type0, m_Type1;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
}

public sealed class AddComponentMenu : Attribute
{
    /// <summary>
    /// The menu name is ignored here, unlike Unity, where the attribute keeps it as componentMenu.
    /// </summary>
    public AddComponentMenu(string menuName) { }
}
