// Stand-in for Unity's Input System package (UnityEngine.InputSystem); the package is not rebuilt here.
// Mouse.current reads the host's mouse (Input.mousePosition); there is never a gamepad (Gamepad.current is null).
// The host builds InputActionAssets in code and feeds actions with InputAction.Trigger.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control
    {
        readonly Func<Vector2> read;
        internal Vector2Control(Func<Vector2> read) { this.read = read; }
        public Vector2 ReadValue() { return read(); }
    }

    public class ButtonControl
    {
        /// <summary>
        /// isPressed has no setter and nothing assigns it, so it is always false in this stub. In
        /// the Input System it reflects the control's current state.
        /// </summary>
        public bool isPressed { get; }
    }

    public class DpadControl
    {
        public ButtonControl up { get; } = new ButtonControl();
        public ButtonControl down { get; } = new ButtonControl();
        public ButtonControl left { get; } = new ButtonControl();
        public ButtonControl right { get; } = new ButtonControl();
    }
}

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2Control position { get; } = new Vector2Control(() => { Vector3 p = Input.mousePosition; return new Vector2(p.x, p.y); });
    }

    // No gamepad is ever connected here: current is always null.
    public class Gamepad
    {
        public static Gamepad current { get { return null; } }
        public DpadControl dpad { get; } = new DpadControl();
    }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputActionMap> maps = new List<InputActionMap>();

        public void AddActionMap(InputActionMap map) { maps.Add(map); }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            foreach (var m in maps)
                if (string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase)) return m;
            if (throwIfNotFound) throw new ArgumentException("Cannot find action map '" + nameOrId + "'");
            return null;
        }
    }

    public class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();
        public string name { get; }

        public InputActionMap(string name) { this.name = name; }

        public InputAction AddAction(string name)
        {
            var a = new InputAction(name);
            actions.Add(a);
            return a;
        }

        public InputAction FindAction(string nameOrId, bool throwIfNotFound = false)
        {
            foreach (var a in actions)
                if (string.Equals(a.name, nameOrId, StringComparison.OrdinalIgnoreCase)) return a;
            if (throwIfNotFound) throw new ArgumentException("Cannot find action '" + nameOrId + "'");
            return null;
        }
    }

    public class InputAction
    {
        object value;

        public string name { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null) { this.name = name; }

        public void Enable() { enabled = true; }

        // Like Unity: a disabled action reads the default value.
        public T ReadValue<T>() where T : struct
        {
            // Nothing in this stub assigns value, so ReadValue gives default(T) even on an enabled
            // action. The Input System returns the bound control's current value.
            return enabled && value is T t ? t : default(T);
        }

        // Host: the action goes through this phase, as its bound control would make it; calls the matching event.
        public void Trigger(InputActionPhase phase)
        {
            var ctx = new CallbackContext(this, phase);
            if (phase == InputActionPhase.Started) started?.Invoke(ctx);
            else if (phase == InputActionPhase.Performed) performed?.Invoke(ctx);
            else if (phase == InputActionPhase.Canceled) canceled?.Invoke(ctx);
        }

        public struct CallbackContext
        {
            readonly InputActionPhase ph;

            internal CallbackContext(InputAction action, InputActionPhase phase) { ph = phase; }

            public bool started { get { return ph == InputActionPhase.Started; } }
            public bool performed { get { return ph == InputActionPhase.Performed; } }
        }
    }
}
