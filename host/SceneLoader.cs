using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Does for the scene built in code what Unity's scene loading does: a null serialized list or
/// array becomes empty, a null [Serializable] value a new instance, and an unset reference to an
/// engine or NGUI object (label, sprite, tween, transform, GameObject...) a new child object named
/// after the field. A GameUI's new children go inside its ShowPanel, which starts hidden.
/// </summary>
public static class SceneLoader
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static void Fill(GameObject root)
    {
        foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (!IsStandIn(script.GetType()))
                Fill(script);
        }
    }

    static bool IsStandIn(Type type)
    {
        return type.Assembly == typeof(GameObject).Assembly || type.Name.StartsWith("UI") || type.Name.StartsWith("Tween");
    }

    static void Fill(MonoBehaviour script)
    {
        Transform home = script.transform;
        GameUI ui = script as GameUI;
        if (ui != null)
        {
            if (ui.ShowPanel == null)
            {
                ui.ShowPanel = Child("ShowPanel", home, null).gameObject;
                ui.ShowPanel.SetActive(false);
            }
            home = ui.ShowPanel.transform;
        }
        for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields))
            {
                if (!(field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute))) && !field.IsDefined(typeof(SerializeField)))
                    continue;
                object value = field.GetValue(script);
                if (value != null && !(value is Object && (Object)value == null))
                    continue;
                Type fieldType = field.FieldType;
                if (fieldType.IsArray)
                    value = Array.CreateInstance(fieldType.GetElementType(), 0);
                else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                    value = Activator.CreateInstance(fieldType);
                else if (fieldType == typeof(GameObject))
                    value = Child(field.Name, home, null).gameObject;
                else if (fieldType == typeof(Transform))
                    value = Child(field.Name, home, null);
                else if (typeof(Component).IsAssignableFrom(fieldType) && IsStandIn(fieldType))
                    value = Child(field.Name, home, fieldType).GetComponent(fieldType);
                else if (fieldType.IsClass && fieldType != typeof(string) && !typeof(Object).IsAssignableFrom(fieldType)
                    && !typeof(Delegate).IsAssignableFrom(fieldType) && fieldType.IsDefined(typeof(SerializableAttribute)))
                    value = Activator.CreateInstance(fieldType);
                else
                    continue;
                field.SetValue(script, value);
            }
        }
    }

    /// <summary>
    /// A new child object, with the component when one is given (UI objects get a RectTransform).
    /// </summary>
    public static Transform Child(string name, Transform parent, Type component)
    {
        GameObject go = component != null && component.Namespace == "UnityEngine.UI"
            ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent, false);
        if (component != null)
            go.AddComponent(component);
        return go.transform;
    }

    /// <summary>
    /// Sets a field, private serialized ones included, as the inspector would.
    /// </summary>
    public static void Set(object target, string name, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, Fields);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    public static object Get(object target, string name)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, Fields);
            if (field != null)
                return field.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    /// <summary>
    /// Puts the objects of the named fields (space separated) under another parent.
    /// </summary>
    public static void Move(object owner, GameObject parent, string names)
    {
        foreach (string name in names.Split(' '))
        {
            object value = Get(owner, name);
            Transform t = value is GameObject ? ((GameObject)value).transform : ((Component)value).transform;
            t.SetParent(parent.transform, false);
        }
    }
}
