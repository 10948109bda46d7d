// Stand-in for Unity's UnityEngine.Events: UnityAction and a parameterless UnityEvent.
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

public class UnityEvent
{
    readonly List<UnityAction> calls = new();

    public void AddListener(UnityAction call) => calls.Add(call);
    public void RemoveListener(UnityAction call) => calls.Remove(call);
    public void RemoveAllListeners() => calls.Clear();

    // Listeners added or removed during a call count from the next Invoke.
    public void Invoke()
    {
        foreach (var call in calls.ToArray()) call();
    }
}
