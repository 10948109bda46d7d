using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: sets the game's scene going and reads taps as typed commands, one a line.
/// `Type.Method [args]`, or `Type[N].Method [args]` for the Nth active object of that type from 0,
/// calls that public method as its button would (`null` passes no object); `key NAME` presses a key for one frame; `wait S`
/// runs S seconds. After each command the screen is printed: every visible label, and the bars.
/// PlayerPrefs are kept in PlayerPrefs.json in the working folder.
/// </summary>
public static class Program
{
    public static void Main()
    {
        PlayerPrefs.UseFile("PlayerPrefs.json");
        GameScene.Build();
        EngineLoop.Run(1);
        Print();
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
            Print();
        }
        PlayerPrefs.Save();
    }

    static void Run(string[] words)
    {
        if (words[0] == "key")
        {
            EngineLoop.PressKeys(Enum.Parse<KeyCode>(words[1], true));
            EngineLoop.Step();
            return;
        }
        if (words[0] == "wait")
        {
            EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        int dot = words[0].LastIndexOf('.');
        string typeName = words[0].Substring(0, dot);
        int index = 0;
        if (typeName.EndsWith("]"))
        {
            int open = typeName.IndexOf('[');
            index = int.Parse(typeName.Substring(open + 1, typeName.Length - open - 2));
            typeName = typeName.Substring(0, open);
        }
        Type type = typeof(Game).Assembly.GetType(typeName) ?? throw new ArgumentException("no type " + typeName);
        string[] args = words.Skip(1).ToArray();
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m.Name == words[0].Substring(dot + 1) && m.GetParameters().Length == args.Length)
            .OrderByDescending(m => Depth(m.DeclaringType)).FirstOrDefault()
            ?? throw new ArgumentException("no method " + words[0] + " with " + args.Length + " arguments");
        UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(type);
        if (index >= found.Length)
            throw new ArgumentException(found.Length + " active " + typeName);
        object[] values = method.GetParameters().Select((p, i) => args[i] == "null" ? null : p.ParameterType.IsEnum
            ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        try
        {
            method.Invoke(found[index], values);
        }
        catch (TargetInvocationException e)
        {
            // As in Unity, an exception in a button's handler is logged and the game goes on.
            Debug.LogException(e.InnerException);
        }
        EngineLoop.Step();
    }

    static int Depth(Type type)
    {
        int depth = 0;
        for (; type != null; type = type.BaseType)
            depth++;
        return depth;
    }

    static void Print()
    {
        Console.WriteLine("--- screen ---");
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (label.enabled && !string.IsNullOrEmpty(label.text))
                Console.WriteLine(Name(label) + ": " + label.text.Replace("\n", " | "));
        }
        foreach (UISprite bar in UnityEngine.Object.FindObjectsOfType<UISprite>())
        {
            if (bar.enabled && (bar.fillAmount < 1 || bar.name.Contains("Bar")))
                Console.WriteLine(Name(bar) + ": " + Mathf.RoundToInt(bar.fillAmount * 100) + "%");
        }
    }

    static string Name(Component c)
    {
        return (c.transform.parent != null ? c.transform.parent.name + "/" : "") + c.name;
    }
}
