// Stand-in for Unity's UI, not Unity: buttons and texts, with only the members that the game's
// scripts, the example and the tests call. A click is the button's onClick.Invoke().
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke() {
            foreach (var l in listeners.ToArray())
                l();
        }
    }
}

namespace UnityEngine.UI {
    public class Button : Behaviour {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Text : Behaviour {
        public string text;
    }
}
