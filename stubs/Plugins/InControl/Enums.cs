// Stand-in for the InControl plug-in: its enums (keys, control types, binding and device kinds).
namespace InControl
{
    public enum Key { None, A, D, S, W, Escape, Pad0, Pad1, Pad2, Pad3, Pad4, Pad5, Pad6, PadEnter }

    public enum InputControlType
    {
        None,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger, LeftBumper, RightBumper,
        Action1, Action2, Action3, Action4,
        Back, Start, Pause
    }

    public enum BindingSourceType { None, DeviceBindingSource, KeyBindingSource, MouseBindingSource, UnknownDeviceBindingSource }
    public enum BindingSourceRejectionType { None, DuplicateBindingOnAction, DuplicateBindingOnActionSet }
    public enum InputDeviceClass { Unknown, Controller, Touchscreen }
    public enum InputDeviceStyle { Unknown }

    /// <summary>Which stick of the touch device a touch stick drives.</summary>
    public enum AnalogTarget { None, LeftStick, RightStick, Both }

    public enum TouchControlAnchor { TopLeft, CenterLeft, BottomLeft, TopCenter, Center, BottomCenter, TopRight, CenterRight, BottomRight }
}
