// Stand-in for the Input System's actions: the host performs an action, which is heard only while enabled.
using System;

namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        public InputAction action = new();
    }

    public class InputAction
    {
        public struct CallbackContext { }

        bool enabled;
        public event Action<CallbackContext> performed;

        public void Enable() => enabled = true;

        /// <summary>Host: the action's control is used.</summary>
        public void Perform()
        {
            if (enabled) performed?.Invoke(new CallbackContext());
        }
    }
}
