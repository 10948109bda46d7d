// Stand-in for Unity's UnityEngine: rendering types; they hold state, nothing is drawn.
using System;

namespace UnityEngine;

public class Material : Object { }

public class Sprite : Object { }

public class TextAsset : Object
{
    public TextAsset(string text) { this.text = text; }

    public string text { get; }
    public override string ToString() => text;
}

public class Renderer : Component
{
    public bool enabled = true;
    public string sortingLayerName = "Default";
    public int sortingOrder;
    public Material sharedMaterial;

    // No per-renderer copy is made: material is sharedMaterial.
    public Material material { get => sharedMaterial; set => sharedMaterial = value; }
}

public class LineRenderer : Renderer
{
    public Color startColor = Color.white, endColor = Color.white;
    Vector3[] positions = { Vector3.zero, Vector3.forward };

    public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }

    // Past positionCount both throw IndexOutOfRangeException.
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite;
    public Color color = Color.white;
}

public class ParticleSystem : Component
{
    public Color startColor = Color.white;
    public bool useAutoRandomSeed = true;
    bool playing;

    public bool isPlaying => playing;
    public void Play() => playing = true;
    public void Stop() => playing = false;
}

public class Camera : Behaviour
{
    public float pixelsPerUnit = 20f;

    // A plain side view from the camera's position: world z goes right, world y goes up, and the
    // screen z is the distance along world x.
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 d = position - transform.position;
        return new(Screen.width / 2f + d.z * pixelsPerUnit, Screen.height / 2f + d.y * pixelsPerUnit, d.x);
    }
}

// Nothing is drawn.
public static class Gizmos
{
    public static Color color { get; set; }
    public static void DrawWireSphere(Vector3 center, float radius) { }
    public static void DrawLine(Vector3 from, Vector3 to) { }
}
