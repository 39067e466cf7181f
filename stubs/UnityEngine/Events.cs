// Stand-in for the Unity engine: UnityEngine.Events (runtime listeners only).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        /// <summary>Listeners added or removed by a listener take effect at the next Invoke.</summary>
        public void Invoke()
        {
            foreach (var call in calls.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>Base of the game's typed events; nothing adds listeners to them.</summary>
    public class UnityEvent<T0> : UnityEventBase { }
}
