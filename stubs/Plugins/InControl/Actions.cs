// Stand-in for the InControl plug-in: input controls, PlayerAction, PlayerTwoAxisAction and PlayerActionSet.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    /// <summary>One value per frame: State while it is non-zero, WasPressed/WasReleased in the frame it changes.</summary>
    public class OneAxisInputControl
    {
        public float Value { get; private set; }
        public float LastValue { get; private set; }
        public bool State => Value > 0f;
        public bool LastState => LastValue > 0f;
        public bool WasPressed => State && !LastState;
        public bool WasReleased => !State && LastState;

        protected void CommitValue(float value) { LastValue = Value; Value = value; }
    }

    public class TwoAxisInputControl
    {
        public Vector2 Vector { get; private set; }
        public Vector2 LastVector { get; private set; }
        public bool State => Vector.x != 0f || Vector.y != 0f;
        public bool LastState => LastVector.x != 0f || LastVector.y != 0f;
        public bool WasPressed => State && !LastState;

        protected void CommitValue(Vector2 value) { LastVector = Vector; Vector = value; }
    }

    public class PlayerAction : OneAxisInputControl
    {
        readonly List<BindingSource> bindings = new List<BindingSource>();

        public PlayerAction(string name, PlayerActionSet owner) { Name = name; Owner = owner; }
        public string Name { get; private set; }
        public PlayerActionSet Owner { get; private set; }
        public bool Enabled { get; set; } = true;
        public bool IsListeningForBinding { get; private set; }

        public void AddDefaultBinding(Key key) { AddDefaultBinding(new KeyBindingSource(key)); }
        public void AddDefaultBinding(InputControlType control) { AddDefaultBinding(new DeviceBindingSource(control)); }
        public void AddDefaultBinding(BindingSource binding)
        {
            if (binding != null && !bindings.Contains(binding)) bindings.Add(binding);
        }

        /// <summary>
        /// Only clears the flag, which nothing in this stub ever sets; in InControl it also ends
        /// the owner set's listening for a new binding.
        /// </summary>
        public void StopListeningForBinding() { IsListeningForBinding = false; }

        /// <summary>Takes the largest binding value; returns the binding that made the action go down this frame, if any.</summary>
        internal BindingSource UpdateFromBindings(out InputDevice device)
        {
            float best = 0f; BindingSource source = null; device = null;
            if (Enabled)
                foreach (var b in bindings)
                {
                    float v = b.GetValue(out var d);
                    if (v > best) { best = v; source = b; device = d; }
                }
            CommitValue(best);
            return WasPressed ? source : null;
        }
    }

    /// <summary>Built from four actions: X = right - left, Y = up - down, clamped to the unit circle.</summary>
    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        public PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX; this.positiveX = positiveX; this.negativeY = negativeY; this.positiveY = positiveY;
        }

        internal void UpdateFromActions()
        {
            var v = new Vector2(positiveX.Value - negativeX.Value, positiveY.Value - negativeY.Value);
            float m = Mathf.Sqrt(v.x * v.x + v.y * v.y);
            if (m > 1f) v = new Vector2(v.x / m, v.y / m);
            CommitValue(v);
        }
    }

    /// <summary>
    /// A set of actions, updated once a frame for as long as it lives (until Destroy). When an action
    /// goes down, the binding that did it sets LastInputType (and, for a device control, ActiveDevice
    /// and LastDeviceClass/Style); OnLastInputTypeChanged fires when the type or the device changed.
    /// </summary>
    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();
        readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        protected PlayerActionSet() { InputManager.AddSet(this); }

        public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();
        public InputDevice ActiveDevice { get; private set; } = InputDevice.Null;
        public BindingSourceType LastInputType { get; set; } = BindingSourceType.None;
        public InputDeviceClass LastDeviceClass { get; set; } = InputDeviceClass.Unknown;
        public InputDeviceStyle LastDeviceStyle { get; set; } = InputDeviceStyle.Unknown;
        public event Action<BindingSourceType> OnLastInputTypeChanged;

        protected PlayerAction CreatePlayerAction(string name)
        {
            var a = new PlayerAction(name, this);
            actions.Add(a);
            return a;
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            var a = new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
            twoAxisActions.Add(a);
            return a;
        }

        public void Destroy() { InputManager.RemoveSet(this); }

        internal void UpdateActions()
        {
            BindingSource fired = null; InputDevice firedDevice = null;
            foreach (var a in actions)
            {
                var src = a.UpdateFromBindings(out var dev);
                if (src != null) { fired = src; firedDevice = dev; }
            }
            foreach (var t in twoAxisActions) t.UpdateFromActions();
            if (fired == null) return;

            var type = fired.BindingSourceType;
            bool changed = type != LastInputType;
            if (firedDevice != null)
            {
                changed |= firedDevice != ActiveDevice;
                ActiveDevice = firedDevice;
                LastDeviceClass = firedDevice.DeviceClass;
                LastDeviceStyle = firedDevice.DeviceStyle;
            }
            LastInputType = type;
            if (changed) OnLastInputTypeChanged?.Invoke(type);
        }
    }
}
