// Stand-in for NGUI's UIPopupList, EventDelegate and Localization; the list holds its items and
// value, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public void Execute() => callback?.Invoke();
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new();
    public List<EventDelegate> onChange = new();
    [SerializeField] string selected;

    // A new value runs every onChange delegate with current set to this list.
    public string value
    {
        get => selected;
        set
        {
            if (selected == value) return;
            selected = value;
            UIPopupList previous = current;
            current = this;
            foreach (var del in onChange.ToArray()) del.Execute();
            current = previous;
        }
    }

    public void Clear() => items.Clear();
}

// NGUI reads the language names from its data; here the host hands them in as knownLanguages.
public static class Localization
{
    public static string[] knownLanguages;
    static string chosen;

    // The chosen language while it is known, else the first known one; setting a name that is not
    // known is ignored.
    public static string language
    {
        get => knownLanguages == null || knownLanguages.Length == 0 ? null
            : Array.IndexOf(knownLanguages, chosen) >= 0 ? chosen : knownLanguages[0];
        set
        {
            if (knownLanguages != null && Array.IndexOf(knownLanguages, value) >= 0) chosen = value;
        }
    }
}
