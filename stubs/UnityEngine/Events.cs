// Stand-in for the Unity engine's UnityEngine.Events: UnityAction and UnityEvent, which keeps its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public abstract class UnityEventBase {
        protected readonly List<Delegate> calls = new List<Delegate>();
    }

    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { calls.Add(call); }
    }
}
