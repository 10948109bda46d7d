// Stand-in for Unity's UnityEngine: LayerMask, a bit mask of layers held as an int.
namespace UnityEngine;

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}
