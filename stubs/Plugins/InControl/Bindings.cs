// Stand-in for the InControl plug-in: binding sources (key, device control) and the rebinding options.
using System;
using UnityEngine;

namespace InControl
{
    public abstract class BindingSource : IEquatable<BindingSource>
    {
        public abstract string Name { get; }
        public abstract string DeviceName { get; }
        public abstract BindingSourceType BindingSourceType { get; }
        /// <summary>This frame's value (0..1) and, for a device control, the device that gave it.</summary>
        public abstract float GetValue(out InputDevice device);

        public abstract bool Equals(BindingSource other);
        public override bool Equals(object obj) => Equals(obj as BindingSource);
        public override int GetHashCode() => (Name + "|" + BindingSourceType).GetHashCode();
        public override string ToString() => Name;

        public static bool operator ==(BindingSource a, BindingSource b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.Equals(b);
        }
        public static bool operator !=(BindingSource a, BindingSource b) => !(a == b);
    }

    public class KeyBindingSource : BindingSource
    {
        public readonly Key Control;
        public KeyBindingSource(Key key) { Control = key; }
        public override string Name => Control.ToString();
        public override string DeviceName => "Keyboard";
        public override BindingSourceType BindingSourceType => BindingSourceType.KeyBindingSource;
        public override bool Equals(BindingSource other) => other is KeyBindingSource k && k.Control == Control;

        public override float GetValue(out InputDevice device)
        {
            device = null;
            KeyCode code = ToKeyCode(Control);
            return code != KeyCode.None && Input.GetKey(code) ? 1f : 0f;
        }

        public static KeyCode ToKeyCode(Key key)
        {
            switch (key)
            {
                case Key.A: return KeyCode.A;
                case Key.D: return KeyCode.D;
                case Key.S: return KeyCode.S;
                case Key.W: return KeyCode.W;
                case Key.Escape: return KeyCode.Escape;
                case Key.Pad0: return KeyCode.Keypad0;
                case Key.Pad1: return KeyCode.Keypad1;
                case Key.Pad2: return KeyCode.Keypad2;
                case Key.Pad3: return KeyCode.Keypad3;
                case Key.Pad4: return KeyCode.Keypad4;
                case Key.Pad5: return KeyCode.Keypad5;
                case Key.Pad6: return KeyCode.Keypad6;
                case Key.PadEnter: return KeyCode.KeypadEnter;
                default: return KeyCode.None;
            }
        }
    }

    /// <summary>A control of whichever attached device (pad, touch device) moves it.</summary>
    public class DeviceBindingSource : BindingSource
    {
        public readonly InputControlType Control;
        public DeviceBindingSource(InputControlType control) { Control = control; }
        public override string Name => Control.ToString();
        public override string DeviceName => "Controller";
        public override BindingSourceType BindingSourceType => BindingSourceType.DeviceBindingSource;
        public override bool Equals(BindingSource other) => other is DeviceBindingSource d && d.Control == Control;

        /// <summary>
        /// Reads every attached device and keeps the largest value after the dead zone, naming that
        /// device; in InControl a device binding reads only the one device the action set hands it.
        /// </summary>
        public override float GetValue(out InputDevice device)
        {
            device = null;
            float best = 0f;
            foreach (var d in InputManager.Devices)
            {
                float v = InputManager.ApplyDeadZone(d.GetValue(Control));
                if (v > best) { best = v; device = d; }
            }
            return best;
        }
    }

    public class BindingListenOptions
    {
        public bool IncludeUnknownControllers;
        public uint MaxAllowedBindings;
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded;
        public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
    }
}
