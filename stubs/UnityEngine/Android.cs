// Stand-in for Unity's UnityEngine: the Android bridge. Only Android reaches it, and this stand-in
// never reports Android, so every member throws.
using System;

namespace UnityEngine;

public delegate void AndroidJavaRunnable();

public class AndroidJavaObject : IDisposable
{
    public AndroidJavaObject(string className, params object[] args) => throw AndroidOnly();

    static Exception AndroidOnly() => new NotSupportedException("Android only");

    public void Call(string methodName, params object[] args) => throw AndroidOnly();
    public T Call<T>(string methodName, params object[] args) => throw AndroidOnly();
    public T CallStatic<T>(string methodName, params object[] args) => throw AndroidOnly();
    public T GetStatic<T>(string fieldName) => throw AndroidOnly();
    public void Dispose() => throw AndroidOnly();
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className) { }
}
