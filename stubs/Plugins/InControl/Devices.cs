// Stand-in for the InControl plug-in: InputDevice and the InputManager that ticks every action set once a frame.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    /// <summary>A device is a set of control values (0..1) by InputControlType. The touch device is
    /// fed by the touch controls; a test or the Player can attach a virtual pad and SetValue on it.</summary>
    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice("None");

        readonly Dictionary<InputControlType, float> values = new Dictionary<InputControlType, float>();
        internal bool hadInput;

        public InputDevice(string name) { Name = name; }
        public string Name { get; set; }
        public InputDeviceClass DeviceClass { get; set; }
        public InputDeviceStyle DeviceStyle { get; set; }

        public float GetValue(InputControlType control) => values.TryGetValue(control, out var v) ? v : 0f;
        public void SetValue(InputControlType control, float value) { values[control] = Mathf.Clamp01(value); }
        public void ClearValues() { values.Clear(); }

        public bool HasInput
        {
            get { foreach (var v in values.Values) if (v > InputManager.LowerDeadZone) return true; return false; }
        }
    }

    /// <summary>
    /// Once per frame, on UnityEngine.HeadlessLoop.BeforeUpdate (before any MonoBehaviour.Update):
    /// the TouchManager turns this frame's touches into touch-control values on its device, then
    /// every live PlayerActionSet reads its bindings (keys from UnityEngine.Input, controls from the
    /// attached devices).
    /// </summary>
    public static class InputManager
    {
        /// <summary>Device values below this count as 0; above it they are rescaled to 0..1.</summary>
        public static float LowerDeadZone = 0.2f;

        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly ReadOnlyCollection<InputDevice> devicesView = devices.AsReadOnly();
        static readonly List<PlayerActionSet> sets = new List<PlayerActionSet>();

        public static ReadOnlyCollection<InputDevice> Devices => devicesView;
        /// <summary>The device that most recently started giving input; InputDevice.Null if none.</summary>
        public static InputDevice ActiveDevice { get; private set; } = InputDevice.Null;

        public static void AttachDevice(InputDevice device)
        {
            if (device != null && device != InputDevice.Null && !devices.Contains(device)) devices.Add(device);
            Hook();
        }

        public static void DetachDevice(InputDevice device)
        {
            if (device == null || !devices.Remove(device)) return;
            device.ClearValues();
            device.hadInput = false;
            if (ActiveDevice == device) ActiveDevice = InputDevice.Null;
        }

        internal static void AddSet(PlayerActionSet set) { if (!sets.Contains(set)) sets.Add(set); Hook(); }
        internal static void RemoveSet(PlayerActionSet set) { sets.Remove(set); }

        /// <summary>Subscribes the per-frame update to the engine loop (idempotent).</summary>
        public static void Hook()
        {
            HeadlessLoop.BeforeUpdate -= Update;
            HeadlessLoop.BeforeUpdate += Update;
        }

        public static void Update()
        {
            TouchManager.UpdateTouches();
            foreach (var d in devices)
            {
                bool has = d.HasInput;
                if (has && !d.hadInput) ActiveDevice = d;
                d.hadInput = has;
            }
            foreach (var s in sets.ToArray()) s.UpdateActions();
        }

        internal static float ApplyDeadZone(float v)
        {
            if (v <= LowerDeadZone) return 0f;
            return Mathf.Clamp01((v - LowerDeadZone) / (1f - LowerDeadZone));
        }
    }
}
