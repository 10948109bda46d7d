// Stand-in for Unity's UnityEngine: Time, advanced by EngineLoop.Step.
namespace UnityEngine;

public static class Time
{
    internal static double t, ut;
    internal static float dt, udt;
    internal static bool inFixed;

    public static float time => (float)t;
    public static float deltaTime => inFixed ? fixedDeltaTime : dt;
    public static float unscaledTime => (float)ut;
    public static float unscaledDeltaTime => udt;
    /// <summary>
    /// Any value is stored here, while Unity refuses a negative scale.
    /// </summary>
    public static float timeScale { get; set; } = 1f;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static int frameCount { get; internal set; }
}
