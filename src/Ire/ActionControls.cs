/*
 * Defines the game's input action set on InControl: one digital action per gamepad button, stick
 * direction and d-pad direction, plus two analog axis pairs built from the stick directions. The
 * constructor only creates the actions. CreateWithDefaultBindings adds numeric-keypad, WASD and
 * controller defaults and sets how runtime rebinding listens, so callers that want working input
 * should use the factory rather than the bare constructor.
 */
using UnityEngine;
using InControl;

namespace Ire
{
    /// <summary>
    /// Each public field is assigned once in the constructor and is null until then; each stick
    /// direction is its own action so that Move and Look can be composed from them.
    /// </summary>
    public class ActionControls : PlayerActionSet
    {
        public PlayerAction A;
        public PlayerAction B;
        public PlayerAction X;
        public PlayerAction Y;

        public PlayerAction R1;
        public PlayerAction R2;
        public PlayerAction R3;

        public PlayerAction L1;
        public PlayerAction L2;
        public PlayerAction L3;

        public PlayerAction StickLeftDown;
        public PlayerAction StickLeftUp;
        public PlayerAction StickLeftRight;
        public PlayerAction StickLeftLeft;

        public PlayerAction StickRightDown;
        public PlayerAction StickRightUp;
        public PlayerAction StickRightRight;
        public PlayerAction StickRightLeft;
        
        public PlayerAction PadDown;
        public PlayerAction PadUp;
        public PlayerAction PadRight;
        public PlayerAction PadLeft;

        public PlayerAction Start;
        public PlayerAction Back;
        public PlayerAction Pause;

        public PlayerTwoAxisAction Move;
        public PlayerTwoAxisAction Look;

        /// <summary>
        /// The string given to each CreatePlayerAction is the action's name within this set; the
        /// stick-direction actions have to exist before Move and Look combine them at the end.
        /// </summary>
        public ActionControls()
        {
            A = CreatePlayerAction("A");
            B = CreatePlayerAction("B");
            X = CreatePlayerAction("X");
            Y = CreatePlayerAction("Y");

            R1 = CreatePlayerAction("R1");
            R2 = CreatePlayerAction("R2");
            R3 = CreatePlayerAction("R3");

            L1 = CreatePlayerAction("L1");
            L2 = CreatePlayerAction("L2");
            L3 = CreatePlayerAction("L3");

            StickLeftDown = CreatePlayerAction("StickLeftDown");
            StickLeftUp = CreatePlayerAction("StickLeftUp");
            StickLeftRight = CreatePlayerAction("StickLeftRight");
            StickLeftLeft = CreatePlayerAction("StickLeftLeft");

            StickRightDown = CreatePlayerAction("StickRightDown");
            StickRightUp = CreatePlayerAction("StickRightUp");
            StickRightRight = CreatePlayerAction("StickRightRight");
            StickRightLeft = CreatePlayerAction("StickRightLeft");

            PadDown = CreatePlayerAction("PadDown");
            PadUp = CreatePlayerAction("PadUp");
            PadRight = CreatePlayerAction("PadRight");
            PadLeft = CreatePlayerAction("PadLeft");

            Start = CreatePlayerAction("Start");
            Back = CreatePlayerAction("Back");
            Pause = CreatePlayerAction("Pause");

            // The arguments are negative X, positive X, negative Y, positive Y, so Left/Right form
            // the horizontal axis and Down/Up the vertical one: holding D alone gives Move (1, 0)
            // and S alone gives (0, -1).
            Move = CreateTwoAxisPlayerAction(StickLeftLeft, StickLeftRight, StickLeftDown, StickLeftUp);
            // With the factory defaults Look has no keyboard bindings, so it responds only to a
            // controller's right stick.
            Look = CreateTwoAxisPlayerAction(StickRightLeft, StickRightRight, StickRightDown, StickRightUp);
        }

        public static ActionControls CreateWithDefaultBindings()
        {
            var actionControls = new ActionControls();

            // Face buttons, bumpers and triggers each get a numeric-keypad key plus a controller
            // control, so either device fires the same action: Pad1 A, Pad2 B, Pad3 Y, Pad4 X,
            // Pad0 L1, Pad5 R1, Pad6 L2, PadEnter R2.
            actionControls.A.AddDefaultBinding(Key.Pad1);
            actionControls.A.AddDefaultBinding(InputControlType.Action1);

            actionControls.B.AddDefaultBinding(Key.Pad2);
            actionControls.B.AddDefaultBinding(InputControlType.Action2);

            actionControls.L1.AddDefaultBinding(Key.Pad0);
            actionControls.L1.AddDefaultBinding(InputControlType.LeftBumper);

            actionControls.Y.AddDefaultBinding(Key.Pad3);
            actionControls.Y.AddDefaultBinding(InputControlType.Action4);

            actionControls.X.AddDefaultBinding(Key.Pad4);
            actionControls.X.AddDefaultBinding(InputControlType.Action3);

            actionControls.R1.AddDefaultBinding(Key.Pad5);
            actionControls.R1.AddDefaultBinding(InputControlType.RightBumper);

            actionControls.L2.AddDefaultBinding(Key.Pad6);
            actionControls.L2.AddDefaultBinding(InputControlType.LeftTrigger);

            actionControls.R2.AddDefaultBinding(Key.PadEnter);
            actionControls.R2.AddDefaultBinding(InputControlType.RightTrigger);

            // L3 and R3 get controller bindings only; no key triggers them by default.
            actionControls.L3.AddDefaultBinding(InputControlType.LeftStickButton);
            actionControls.R3.AddDefaultBinding(InputControlType.RightStickButton);

            // WASD and the left stick feed the same four actions, so Move reads whichever source
            // is in use.
            actionControls.StickLeftLeft.AddDefaultBinding(Key.A);
            actionControls.StickLeftRight.AddDefaultBinding(Key.D);
            actionControls.StickLeftDown.AddDefaultBinding(Key.S);
            actionControls.StickLeftUp.AddDefaultBinding(Key.W);

            actionControls.StickLeftLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
            actionControls.StickLeftRight.AddDefaultBinding(InputControlType.LeftStickRight);
            actionControls.StickLeftDown.AddDefaultBinding(InputControlType.LeftStickDown);
            actionControls.StickLeftUp.AddDefaultBinding(InputControlType.LeftStickUp);

            // The d-pad actions are bound to controller d-pads only.
            actionControls.PadLeft.AddDefaultBinding(InputControlType.DPadLeft);
            actionControls.PadRight.AddDefaultBinding(InputControlType.DPadRight);
            actionControls.PadDown.AddDefaultBinding(InputControlType.DPadDown);
            actionControls.PadUp.AddDefaultBinding(InputControlType.DPadUp);

            actionControls.StickRightLeft.AddDefaultBinding(InputControlType.RightStickLeft);
            actionControls.StickRightRight.AddDefaultBinding(InputControlType.RightStickRight);
            actionControls.StickRightDown.AddDefaultBinding(InputControlType.RightStickDown);
            actionControls.StickRightUp.AddDefaultBinding(InputControlType.RightStickUp);

            actionControls.Start.AddDefaultBinding(InputControlType.Start);

            actionControls.Back.AddDefaultBinding(InputControlType.Back);
            // Escape is a default for Back, but while listening for a new binding the handler
            // below intercepts Escape and cancels instead.
            actionControls.Back.AddDefaultBinding(Key.Escape);

            actionControls.Pause.AddDefaultBinding(InputControlType.Pause);

            // Lets controllers InControl does not recognise supply bindings during rebinding.
            actionControls.ListenOptions.IncludeUnknownControllers = true;
            // Caps an action being rebound at four bindings.
            actionControls.ListenOptions.MaxAllowedBindings = 4;
            // Returning false rejects the input just detected. For Escape the listen is also
            // stopped, so Escape works as cancel and this callback never lets it be assigned.
            // Every other input returns true and is accepted.
            actionControls.ListenOptions.OnBindingFound = (action, binding) => {
                if (binding == new KeyBindingSource(Key.Escape)) {
                    action.StopListeningForBinding();
                    return false;
                }
                return true;
            };
            actionControls.ListenOptions.OnBindingAdded += (action, binding) => {
                Debug.Log("Binding added... " + binding.DeviceName + ": " + binding.Name);
            };
            actionControls.ListenOptions.OnBindingRejected += (action, binding, reason) => {
                Debug.Log("Binding rejected... " + reason);
            };
            return actionControls;
        }
    }
}
