// Stand-in for Unity's UnityEngine: Debug, writing to standard error.
using System;

namespace UnityEngine;

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message?.ToString() ?? "Null");
    public static void LogWarning(object message) => Console.Error.WriteLine("[Warning] " + (message ?? "Null"));
    public static void LogError(object message) => Console.Error.WriteLine("[Error] " + (message ?? "Null"));

    public static void LogException(Exception exception)
    {
        // Exceptions are also kept in EngineLoop.LoggedExceptions, unlike in Unity.
        EngineLoop.LoggedExceptions.Add(exception);
        Console.Error.WriteLine("[Exception] " + exception);
    }
}
