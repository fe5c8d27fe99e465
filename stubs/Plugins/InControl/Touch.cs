// Stand-in for the InControl plug-in: touches, TouchManager (the touch device), TouchControl and TouchStickControl.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    /// <summary>One finger, kept as the same object from its first frame to its last.</summary>
    public class Touch
    {
        public readonly int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public Touch(int fingerId) { this.fingerId = fingerId; }
    }

    /// <summary>
    /// While enabled and active it feeds this frame's UnityEngine.Input touches to the enabled touch
    /// controls (TouchBegan/TouchMoved/TouchEnded) and collects their values on Device, the
    /// "Touch Input Device". World space is that of touchCamera (orthographic; default size 1 at the origin).
    /// </summary>
    public class TouchManager : MonoBehaviour
    {
        public static readonly InputDevice Device = new InputDevice("Touch Input Device") { DeviceClass = InputDeviceClass.Touchscreen };
        public static TouchManager Instance { get; private set; }
        public Camera touchCamera;

        static readonly Dictionary<int, Touch> live = new Dictionary<int, Touch>();
        static List<TouchControl> lastControls = new List<TouchControl>();

        void OnEnable()
        {
            Instance = this;
            InputManager.AttachDevice(Device);
        }

        void OnDisable()
        {
            if (Instance != this) return;
            Instance = null;
            InputManager.DetachDevice(Device);
        }

        public static Vector3 ScreenToWorldPoint(Vector2 screenPoint)
        {
            Camera cam = Instance != null ? Instance.touchCamera : null;
            float size = cam != null ? cam.orthographicSize : 1f;
            Vector3 c = cam != null ? cam.transform.position : Vector3.zero;
            float half = Screen.height / 2f;
            return new Vector3(c.x + (screenPoint.x - Screen.width / 2f) / half * size, c.y + (screenPoint.y - half) / half * size, 0f);
        }

        internal static void UpdateTouches()
        {
            TouchManager tm = Instance;
            bool on = tm != null && tm.enabled && tm.gameObject.activeInHierarchy;
            var controls = new List<TouchControl>();
            if (on)
                foreach (var c in UnityEngine.Object.FindObjectsOfType<TouchControl>())
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy) controls.Add(c);
            foreach (var c in lastControls)
                if (c != null && !controls.Contains(c)) c.ResetControl();
            lastControls = controls;
            Device.ClearValues();
            if (!on) { live.Clear(); return; }

            foreach (var c in controls) c.PrepareTouches();
            var seen = new HashSet<int>();
            for (int i = 0; i < Input.touchCount; i++)
            {
                UnityEngine.Touch ut = Input.GetTouch(i);
                seen.Add(ut.fingerId);
                if (live.TryGetValue(ut.fingerId, out var t) && ut.phase == TouchPhase.Began) { End(t, controls); t = null; }
                bool isNew = t == null;
                if (isNew) live[ut.fingerId] = t = new Touch(ut.fingerId) { position = ut.position };
                t.deltaPosition = ut.position - t.position;
                t.position = ut.position;
                t.phase = ut.phase;
                foreach (var c in controls)
                    if (isNew) c.TouchBegan(t); else c.TouchMoved(t);
                if (ut.phase == TouchPhase.Ended || ut.phase == TouchPhase.Canceled) End(t, controls);
            }
            foreach (var t in new List<Touch>(live.Values))
                if (!seen.Contains(t.fingerId)) End(t, controls);
            foreach (var c in controls) c.SubmitControlState(Device);
        }

        static void End(Touch t, List<TouchControl> controls)
        {
            live.Remove(t.fingerId);
            t.phase = TouchPhase.Ended;
            foreach (var c in controls) c.TouchEnded(t);
        }
    }

    /// <summary>Base of on-screen controls; the TouchManager calls these for every finger.</summary>
    public abstract class TouchControl : MonoBehaviour
    {
        public virtual void TouchBegan(Touch touch) { }
        public virtual void TouchMoved(Touch touch) { }
        public virtual void TouchEnded(Touch touch) { }
        /// <summary>Called each frame before the touches, while the control is live.</summary>
        public virtual void PrepareTouches() { }
        /// <summary>Writes this frame's value onto the touch device.</summary>
        public virtual void SubmitControlState(InputDevice device) { }
        /// <summary>Drops any finger and value (the control went inactive or disabled).</summary>
        public virtual void ResetControl() { }
    }

    /// <summary>A round sprite of a touch control; Size is its diameter in world units.</summary>
    [Serializable]
    public class TouchSprite
    {
        public Vector2 Size;
        public bool State;
        public Vector3 Position;
        public TouchSprite() : this(1f) { }
        public TouchSprite(float size) { Size = new Vector2(size, size); }

        public bool Contains(Vector3 point)
        {
            float rx = Size.x / 2f, ry = Size.y / 2f;
            if (rx <= 0f || ry <= 0f) return false;
            float dx = (point.x - Position.x) / rx, dy = (point.y - Position.y) / ry;
            return dx * dx + dy * dy <= 1f;
        }
    }

    /// <summary>
    /// A virtual stick: a finger that starts on the ring (or, with snapToInitialTouch, anywhere in the
    /// active area) drags the knob up to knobRange from the ring centre; Value is that offset over
    /// knobRange, written to the touch device as the target stick's four directions.
    /// </summary>
    public class TouchStickControl : TouchControl
    {
        public TouchControlAnchor anchor = TouchControlAnchor.BottomLeft;
        /// <summary>The ring's resting place, from the anchor corner, in world units.</summary>
        public Vector2 Offset = new Vector2(0.5f, 0.5f);
        /// <summary>Where a touch may start, as fractions of the screen.</summary>
        public Rect activeArea = new Rect(0f, 0f, 0.5f, 1f);
        public TouchSprite ring = new TouchSprite(0.5f);
        public TouchSprite knob = new TouchSprite(0.25f);
        public float knobRange = 0.25f;
        public AnalogTarget target = AnalogTarget.LeftStick;
        public bool snapToInitialTouch = true;
        public bool allowDragging;

        protected Vector3 beganPosition;
        protected Touch currentTouch;
        Vector2 value;

        public bool IsActive => currentTouch != null;
        public Vector3 RingPosition { get => ring.Position; set => ring.Position = value; }
        public Vector3 KnobPosition { get => knob.Position; set => knob.Position = value; }

        public Vector3 RestPosition
        {
            get
            {
                int a = (int)anchor;
                float fx = a / 3 * 0.5f, fy = 1f - a % 3 * 0.5f;
                Vector3 p = TouchManager.ScreenToWorldPoint(new Vector2(fx * Screen.width, fy * Screen.height));
                return new Vector3(p.x + Offset.x, p.y + Offset.y, 0f);
            }
        }

        protected Rect worldActiveArea
        {
            get
            {
                Vector3 a = TouchManager.ScreenToWorldPoint(new Vector2(activeArea.x * Screen.width, activeArea.y * Screen.height));
                Vector3 b = TouchManager.ScreenToWorldPoint(new Vector2((activeArea.x + activeArea.width) * Screen.width, (activeArea.y + activeArea.height) * Screen.height));
                return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
            }
        }

        public override void PrepareTouches()
        {
            if (!IsActive) RingPosition = KnobPosition = RestPosition;
        }

        public override void TouchBegan(Touch touch)
        {
            if (IsActive) return;
            beganPosition = TouchManager.ScreenToWorldPoint(touch.position);
            bool withinRing = ring.Contains(beganPosition);
            if (withinRing || (snapToInitialTouch && worldActiveArea.Contains(beganPosition)))
            {
                KnobPosition = beganPosition;
                if (withinRing) beganPosition = RingPosition; else RingPosition = beganPosition; // a snapped stick measures from where the finger landed
                currentTouch = touch;
            }
            if (IsActive)
            {
                TouchMoved(touch);
                ring.State = knob.State = true;
            }
        }

        public override void TouchMoved(Touch touch)
        {
            if (touch != currentTouch) return;
            Vector3 p = TouchManager.ScreenToWorldPoint(touch.position);
            float dx = p.x - beganPosition.x, dy = p.y - beganPosition.y;
            float range = knobRange > 0f ? knobRange : 1f;
            float m = Mathf.Sqrt(dx * dx + dy * dy);
            if (m > range)
            {
                if (allowDragging)
                {
                    beganPosition = new Vector3(p.x - dx / m * range, p.y - dy / m * range, beganPosition.z);
                    RingPosition = beganPosition;
                }
                dx = dx / m * range; dy = dy / m * range;
            }
            KnobPosition = new Vector3(beganPosition.x + dx, beganPosition.y + dy, beganPosition.z);
            value = new Vector2(dx / range, dy / range);
        }

        public override void TouchEnded(Touch touch)
        {
            if (touch == currentTouch) ResetControl();
        }

        public override void ResetControl()
        {
            currentTouch = null;
            value = Vector2.zero;
            ring.State = knob.State = false;
            RingPosition = KnobPosition = RestPosition;
        }

        public override void SubmitControlState(InputDevice device)
        {
            if (target == AnalogTarget.LeftStick || target == AnalogTarget.Both)
                Submit(device, InputControlType.LeftStickLeft, InputControlType.LeftStickRight, InputControlType.LeftStickDown, InputControlType.LeftStickUp);
            if (target == AnalogTarget.RightStick || target == AnalogTarget.Both)
                Submit(device, InputControlType.RightStickLeft, InputControlType.RightStickRight, InputControlType.RightStickDown, InputControlType.RightStickUp);
        }

        void Submit(InputDevice d, InputControlType left, InputControlType right, InputControlType down, InputControlType up)
        {
            d.SetValue(left, Mathf.Max(d.GetValue(left), -value.x));
            d.SetValue(right, Mathf.Max(d.GetValue(right), value.x));
            d.SetValue(down, Mathf.Max(d.GetValue(down), -value.y));
            d.SetValue(up, Mathf.Max(d.GetValue(up), value.y));
        }
    }
}
