// Stand-in for Unity's UnityEngine: Application, RuntimePlatform and Screen, as a desktop Linux player.
namespace UnityEngine;

public static class Application
{
    public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    public static bool isPlaying => true;
    public static int targetFrameRate { get; set; } = -1;

    // As Unity does on quitting, the preferences are saved.
    public static void Quit()
    {
        PlayerPrefs.Save();
        EngineLoop.QuitRequested = true;
    }
}

public enum RuntimePlatform
{
    OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
}

public static class Screen
{
    public static int width => 1280;
    public static int height => 720;
}
