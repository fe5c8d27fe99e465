// Stand-in for the InControl plug-in: its enums (keys, control types, binding and device kinds).
namespace InControl
{
    public enum Key { A, D, S, W, Escape, Pad0, Pad1, Pad2, Pad3, Pad4, Pad5, Pad6, PadEnter }

    public enum InputControlType
    {
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger, LeftBumper, RightBumper,
        Action1, Action2, Action3, Action4,
        Back, Start, Pause
    }

    public enum BindingSourceType { None, DeviceBindingSource, KeyBindingSource, MouseBindingSource, UnknownDeviceBindingSource }
    public enum BindingSourceRejectionType { }
    public enum InputDeviceClass { Unknown, Touchscreen }
    public enum InputDeviceStyle { Unknown }

    /// <summary>Which stick of the touch device a touch stick drives.</summary>
    public enum AnalogTarget { LeftStick, RightStick, Both }

    public enum TouchControlAnchor { BottomLeft = 2, BottomRight = 8 }
}
