// Stand-in for Unity's UnityEngine: Coroutine and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new();
    internal bool done;
    internal int kind, frame; // kind: 0 next frame, 1 scaled time, 2 real time, 3 fixed step, 4 another coroutine
    internal long tick;
    internal double until;
    internal Coroutine waitOn;

    internal Coroutine() { }
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForSecondsRealtime : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSecondsRealtime(float time) { seconds = time; }
}

public sealed class WaitForFixedUpdate : YieldInstruction { }
