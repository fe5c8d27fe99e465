/*
 * Turns an InControl action set into per-frame C# events and reports when the kind of input device
 * in use changes. OnEnable creates the action set with default bindings and listens for its
 * last-input-type change; OnDisable unsubscribes and destroys it, so the action set exists only
 * while the component is enabled. Each Update raises one event per control, passing the control
 * object whether or not it was used, and raises OnActionNone when no stick left the dead zone and
 * no button was pressed. Device changes go through a table filled in Awake that maps each binding
 * source type to a handler raising one of the OnChangeSetBind events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using InControl;

namespace Ire
{
	public class BindingControls : MonoBehaviour
	{
		ActionControls m_playerActions = null;

		public ActionControls PlayerActions { get { return m_playerActions; } }

		/// <summary>
		/// Maps binding source type to the handler that OnLastInputTypeChanged calls; its five keys
		/// are fixed in Awake.
		/// </summary>
		Dictionary<InControl.BindingSourceType, Action> m_dicBindAction = new Dictionary<InControl.BindingSourceType, Action>();

		/// <summary>
		/// Every event starts with an empty handler, so raising it with no subscribers does not
		/// throw a NullReferenceException.
		/// </summary>
		public event Action<System.Object> OnActionNone = delegate(System.Object a) { };
		public event Action<System.Object> OnActionA = delegate(System.Object a) { };
		public event Action<System.Object> OnActionB = delegate(System.Object a) { };
		public event Action<System.Object> OnActionX = delegate(System.Object a) { };
		public event Action<System.Object> OnActionY = delegate(System.Object a) { };
		public event Action<System.Object> OnActionL1 = delegate(System.Object a) { };
		public event Action<System.Object> OnActionL2 = delegate(System.Object a) { };
		public event Action<System.Object> OnActionL3 = delegate(System.Object a) { };
		public event Action<System.Object> OnActionR1 = delegate(System.Object a) { };
		public event Action<System.Object> OnActionR2 = delegate(System.Object a) { };
		public event Action<System.Object> OnActionR3 = delegate(System.Object a) { };
		public event Action<System.Object> OnPadDown = delegate(System.Object a) { };
		public event Action<System.Object> OnPadUp = delegate(System.Object a) { };
		public event Action<System.Object> OnPadRight = delegate(System.Object a) { };
		public event Action<System.Object> OnPadLeft = delegate(System.Object a) { };
		public event Action<System.Object> OnMove = delegate(System.Object a) { };
		public event Action<System.Object> OnLook = delegate(System.Object a) { };
		public event Action<System.Object> OnStart = delegate(System.Object a) { };
		public event Action<System.Object> OnBack = delegate(System.Object a) { };
		public event Action<System.Object> OnPause = delegate(System.Object a) { };

		public event Action<InControl.BindingSourceType> OnChangedDevice = delegate(InControl.BindingSourceType a) { };
		public event Action<System.Object> OnChangeSetBindNone = delegate(System.Object a) { };
		public event Action<System.Object> OnChangeSetBindGamePad = delegate(System.Object a) { };
		public event Action<System.Object> OnChangeSetBindTouch = delegate(System.Object a) { };
		public event Action<System.Object> OnChangeSetBindKey = delegate(System.Object a) { };
		public event Action<System.Object> OnChangeSetBindMouse = delegate(System.Object a) { };
		public event Action<System.Object> OnChangeSetBindUnknown = delegate(System.Object a) { };

		/// <summary>
		/// True when nothing was used this frame; Update sets it to true at its start and clears it
		/// on any stick movement or button press.
		/// </summary>
		bool bNone = true;

		#region Function
		void Awake()
		{
			m_dicBindAction.Add(InControl.BindingSourceType.None, BindNone);
			m_dicBindAction.Add(InControl.BindingSourceType.DeviceBindingSource, BindDeviceBindingSource);
			m_dicBindAction.Add(InControl.BindingSourceType.KeyBindingSource, BindKeyBindingSource);
			m_dicBindAction.Add(InControl.BindingSourceType.MouseBindingSource, BindMouseBindingSource);
			m_dicBindAction.Add(InControl.BindingSourceType.UnknownDeviceBindingSource, BindUnknownDeviceBindingSource);
		}

		void OnDestroy()
		{
		}

		void OnEnable()
		{
			m_playerActions = ActionControls.CreateWithDefaultBindings();

			m_playerActions.OnLastInputTypeChanged += OnLastInputTypeChanged;
		}

		void OnDisable()
		{
			m_playerActions.OnLastInputTypeChanged -= OnLastInputTypeChanged;

			m_playerActions.Destroy();
		}

		public void OnLastInputTypeChanged(InControl.BindingSourceType bindType)
		{
			// bindType must be one of the five keys added in Awake; the dictionary indexer throws
			// KeyNotFoundException for any other value.
			m_dicBindAction[bindType]();

			if (OnChangedDevice != null)
			{
				OnChangedDevice(bindType);
			}

			// After a switch to None, the action set's last input type goes back to None and its
			// device class and style to Unknown.
			if (bindType == InControl.BindingSourceType.None)
			{
				// None일대 강제로 초기화 시담
				m_playerActions.LastInputType = InControl.BindingSourceType.None;
				m_playerActions.LastDeviceClass = InControl.InputDeviceClass.Unknown;
				m_playerActions.LastDeviceStyle = InControl.InputDeviceStyle.Unknown;
			}
		}
		#endregion


		private void Update()
		{
			bNone = true;

			Vector2 vMove = Vector2.zero;
			Vector2 vLook = Vector2.zero;

			vMove = m_playerActions.Move.Vector;
			OnMove(m_playerActions.Move);
			// The dead zone only feeds the idle test; subscribers have already received the raw
			// control.
			SetVector2Epsilon(ref vMove);

			if (vMove != Vector2.zero)
			{
				bNone = false;
			}

			vLook = m_playerActions.Look.Vector;
			OnLook(m_playerActions.Look);
			SetVector2Epsilon(ref vLook);
			if (vLook != Vector2.zero)
			{
				bNone = false;
			}

			// Buttons count as used only on the frame WasPressed is true, so a button held down
			// leaves bNone true on later frames.
			OnPadDown(m_playerActions.PadDown);
			if (m_playerActions.PadDown.WasPressed)
			{
				bNone = false;
			}

			OnPadUp(m_playerActions.PadUp);
			if (m_playerActions.PadUp.WasPressed)
			{
				bNone = false;
			}

			OnPadRight(m_playerActions.PadRight);
			if (m_playerActions.PadRight.WasPressed)
			{
				bNone = false;
			}

			OnPadLeft(m_playerActions.PadLeft);
			if (m_playerActions.PadLeft.WasPressed)
			{
				bNone = false;
			}

			OnActionA(m_playerActions.A);
			if (m_playerActions.A.WasPressed)
			{
				bNone = false;
			}

			OnActionB(m_playerActions.B);
			if (m_playerActions.B.WasPressed)
			{
				bNone = false;
			}

			OnActionX(m_playerActions.X);
			if (m_playerActions.X.WasPressed)
			{
				bNone = false;
			}

			OnActionY(m_playerActions.Y);
			if (m_playerActions.Y.WasPressed)
			{
				bNone = false;
			}

			OnActionL1(m_playerActions.L1);
			if (m_playerActions.L1.WasPressed)
			{
				bNone = false;
			}

			OnActionL2(m_playerActions.L2);
			if (m_playerActions.L2.WasPressed)
			{
				bNone = false;
			}

			OnActionL3(m_playerActions.L3);
			if (m_playerActions.L3.WasPressed)
			{
				bNone = false;
			}

			OnActionR1(m_playerActions.R1);
			if (m_playerActions.R1.WasPressed)
			{
				bNone = false;
			}

			OnActionR2(m_playerActions.R2);
			if (m_playerActions.R2.WasPressed)
			{
				bNone = false;
			}

			OnActionR3(m_playerActions.R3);
			if (m_playerActions.R3.WasPressed)
			{
				bNone = false;
			}

			OnStart(m_playerActions.Start);
			if (m_playerActions.Start.WasPressed)
			{
				bNone = false;
			}

			OnBack(m_playerActions.Back);
			if (m_playerActions.Back.WasPressed)
			{
				bNone = false;
			}

			OnPause(m_playerActions.Pause);
			if (m_playerActions.Pause.WasPressed)
			{
				bNone = false;
			}

			if (bNone)
			{
				// The argument is the boxed value of bNone, which is always true here.
				OnActionNone(bNone);
			}
		}

		/// <summary>
		/// Update sets bNone back to true at the start of each frame, so a value set here holds
		/// only until the next Update.
		/// </summary>
		public void ActiveActionNone(bool flag)
		{
			bNone = flag;
		}

		void BindNone()
		{
			OnChangeSetBindNone(null);
		}

		void BindDeviceBindingSource()
		{
			// A device named "Touch Input Device" counts as touch; any other device binding counts
			// as a gamepad.
			switch (m_playerActions.ActiveDevice.Name)
			{
				case "Touch Input Device":
					OnChangeSetBindTouch(null);
					break;
				default:
					OnChangeSetBindGamePad(null);
					break;
			}
		}

		void BindKeyBindingSource()
		{
			OnChangeSetBindKey(null);
		}

		void BindMouseBindingSource()
		{
			OnChangeSetBindMouse(null);
		}

		void BindUnknownDeviceBindingSource()
		{
			OnChangeSetBindUnknown(null);
		}

		/// <summary>
		/// Zeroes each component strictly between -0.1 and 0.1: (0.05, -0.3) becomes (0, -0.3),
		/// while a component of exactly 0.1 is kept.
		/// </summary>
		void SetVector2Epsilon(ref Vector2 vec2)
		{
			float vec2_x = (vec2.x < 0.1f && vec2.x > -0.1f) ? 0.0f : vec2.x;
			float vec2_y = (vec2.y < 0.1f && vec2.y > -0.1f) ? 0.0f : vec2.y;

			vec2.Set(vec2_x, vec2_y);
		}
	}
}
