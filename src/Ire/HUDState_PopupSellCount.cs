/*
 * Lets the player pick how many units to sell, in a popup opened from HUDState_ForgeSell, and
 * passes that count back. StateEnable takes input from the world HUD, resets the count to 1 and
 * captures the previous state as the sell screen. Up, Down, Max and Min keep the count between 1
 * and that screen's CurExpendableCount. Holding Up or Down switches to steps of 10 after a delay.
 * Confirm hands the count to AddConfirm and returns to the previous state, and StateDisable
 * relinks the world HUD and drops the sell-screen reference.
 */
using UnityEngine;
using InControl;

namespace Ire
{
	public class HUDState_PopupSellCount : HUDState
	{
		//---------------------------------------------
		// Public Members
		//---------------------------------------------
		[Space(10)]
		public UISprite			m_sprFadeFront;

		[Header("Buttons"), Space(10)]
		public HUDEventControlButton	m_btCancel;
		public HUDEventControlButton	m_btConfirm;
		public HUDEventControlButton	m_btUp;
		public HUDEventControlButton	m_btDown;
		public HUDEventControlButton	m_btMax;
		public HUDEventControlButton	m_btMin;

		public UILabel			m_labelCount;

		//---------------------------------------------
		// Private/Protected Members
		//---------------------------------------------
		private int				m_count;
		/// <summary>
		/// Set only when the previous state is a HUDState_ForgeSell. While it is null, Up, Max and
		/// Confirm do nothing, but Down, Min and Cancel still work.
		/// </summary>
		private HUDState_ForgeSell	m_hudSell;

		//---------------------------------------------
		// Constructor
		//---------------------------------------------
		public HUDState_PopupSellCount()
		{
		}

		void Awake()
		{
			m_stateName = "PopupSellCount";
		}

		public override void Initialize(HudMng hudMng, int state)
		{
			// Setup runs once; repeat calls are ignored while m_bInitialize is true.
			if (m_bInitialize == true)
				return;

			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state = state;

			HUD_Initialize();
		}

		public override void StateEnable()
		{
			((HudWorldMng)m_hudMng).UnLinkEventControls();
			((HudWorldMng)m_hudMng).PopupFadeIn(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);

			LinkEventControls();

			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);

			// Every open starts at 1, the lowest count the popup allows.
			m_count = 1;
			m_labelCount.text = Util.ConvertNumberForm(m_count);

			// The as cast leaves m_hudSell null when the previous state is of another type.
			HUDState hud = m_hudMng.GetPrevState();
			if ( hud != null )
				m_hudSell = hud as HUDState_ForgeSell;
		}

		public override void StateDisable()
		{
			((HudWorldMng)m_hudMng).LinkEventControls();
			((HudWorldMng)m_hudMng).PopupFadeOut(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);

			UnLinkEventControls();

			m_hudMng.m_fsmPadControl.SendEvent("Event_CountOff");

			// Cleared because StateEnable assigns m_hudSell only when a previous state exists;
			// without this, an open with no previous state would keep the last sell screen.
			m_hudSell = null;
		}

		public override void UpdateProcessing()
		{
		}

		public override void Destroy()
		{
			HUD_Destroy();
		}

		void HUD_Initialize()
		{
		}

		void HUD_Destroy()
		{
		}

		//---------------------------------------------
		// Member Methods
		//---------------------------------------------
		void LinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnConfirm;
			m_hudMng.m_bindControls.OnActionB += OnCancel;
			m_hudMng.m_bindControls.OnActionX += OnNextScene;
			m_hudMng.m_bindControls.OnActionY += OnNextScene;
			m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
			// Pad up and down step the count and support hold-to-repeat; pad right and left jump
			// straight to the maximum and the minimum.
			m_hudMng.m_bindControls.OnPadDown += OnDown;
			m_hudMng.m_bindControls.OnPadUp += OnUp;
			m_hudMng.m_bindControls.OnPadRight += OnMax;
			m_hudMng.m_bindControls.OnPadLeft += OnMin;
			m_hudMng.m_bindControls.OnPause += OnNextScene;
			m_hudMng.m_bindControls.OnBack += OnCancel;

			m_btCancel.OnEventClick += OnCancel;
			m_btConfirm.OnEventClick += OnConfirm;

			// Pointer down and pointer up both go to the same handler, which tells them apart by
			// the button's IsPressed.
			m_btUp.OnEventPointUp += OnUp;
			m_btUp.OnEventPointDown += OnUp;
			m_btDown.OnEventPointUp += OnDown;
			m_btDown.OnEventPointDown += OnDown;

			m_btMax.OnEventClick += OnMax;
			m_btMin.OnEventClick += OnMin;

			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
		}

		void UnLinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnConfirm;
			m_hudMng.m_bindControls.OnActionB -= OnCancel;
			m_hudMng.m_bindControls.OnActionX -= OnNextScene;
			m_hudMng.m_bindControls.OnActionY -= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
			m_hudMng.m_bindControls.OnPadDown -= OnDown;
			m_hudMng.m_bindControls.OnPadUp -= OnUp;
			m_hudMng.m_bindControls.OnPadRight -= OnMax;
			m_hudMng.m_bindControls.OnPadLeft -= OnMin;
			m_hudMng.m_bindControls.OnPause -= OnNextScene;
			m_hudMng.m_bindControls.OnBack -= OnCancel;

			m_btCancel.OnEventClick -= OnCancel;
			m_btConfirm.OnEventClick -= OnConfirm;

			m_btUp.OnEventPointUp -= OnUp;
			m_btUp.OnEventPointDown -= OnUp;
			m_btDown.OnEventPointUp -= OnDown;
			m_btDown.OnEventPointDown -= OnDown;

			m_btMax.OnEventClick -= OnMax;
			m_btMin.OnEventClick -= OnMin;

			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		void OnActionNone(object args)
		{
		}

		void OnNextScene(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
			{}

			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
			{}
		}


		private void MaxCount()
		{
			if (m_hudSell == null)
				return;

			// The maximum is read from the sell screen at each call, so it follows changes there;
			// with 37 available, the label shows 37.
			m_count = m_hudSell.CurExpendableCount;
			m_labelCount.text = Util.ConvertNumberForm(m_count);
		}

		private void MinCount()
		{
			m_count = 1;
			m_labelCount.text = Util.ConvertNumberForm(m_count);
		}

		void OnMax(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				MaxCount();

			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
				MaxCount();
		}

		void OnMin(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				MinCount();
			
			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
				MinCount();
		}

		void OnCancel(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				Exit();
			
			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
				Exit();
		}

		void OnConfirm(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				Confirm(args);
				
			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
				Confirm(args);
		}


		private void UpCount()
		{
			if (m_hudSell == null)
				return;

			// Stops at CurExpendableCount: when that is 5 and the count is already 5, the press is
			// ignored.
			if (m_count >= m_hudSell.CurExpendableCount)
				return;

			m_count++;
			m_labelCount.text = Util.ConvertNumberForm(m_count);
		}

		private void DownCount()
		{
			// Floor of 1, so the popup never offers a count of zero.
			if (m_count <= 1)
				return;

			m_count--;
			m_labelCount.text = Util.ConvertNumberForm(m_count);
		}

		/// <summary>
		/// Runs once the hold delay has passed: it applies one step of 10 at once, then schedules
		/// UpTabCount after another 0.5 s.
		/// </summary>
		private void UpTabInvoke()
		{
			UpTabCount();
			Invoke("UpTabCount", 0.5f);
		}

		private void DownTabInvoke()
		{
			DownTabCount();
			Invoke("DownTabCount", 0.5f);
		}

		private void UpTabCount()
		{
			if (m_hudSell == null)
				return;

			// Each call adds 10, clamps to CurExpendableCount and reschedules itself only while
			// the count is still below it; from 1 with a maximum of 25, successive calls give 11,
			// 21 and then 25, where the chain ends.
			m_count += 10;
			if (m_count >= m_hudSell.CurExpendableCount)
				m_count = m_hudSell.CurExpendableCount;
			else
				Invoke("UpTabCount", 0.5f);

			m_labelCount.text = Util.ConvertNumberForm(m_count);
		}

		private void DownTabCount()
		{
			// Mirror of UpTabCount with a floor of 1 and no sell-screen check; from 25, successive
			// calls give 15, 5 and then 1, since -5 is clamped.
			m_count -= 10;
			if (m_count <= 1)
				m_count = 1;
			else
				Invoke("DownTabCount", 0.5f);

			m_labelCount.text = Util.ConvertNumberForm(m_count);
		}

		/// <summary>
		/// A press only schedules UpTabInvoke for 0.5 s later. A release before then finds no
		/// UpTabCount pending, so it applies one UpCount step. A later release finds the repeat
		/// chain running, so it skips the single step. CancelInvoke with no arguments then cancels
		/// every pending Invoke on this component, including an UpTabInvoke that has not run yet.
		/// </summary>
		void OnUp(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null)
			{
				if ( bind.WasPressed )
					Invoke("UpTabInvoke", 0.5f);
				else if ( bind.WasReleased )
				{
					if (! IsInvoking("UpTabCount") )
						UpCount();
					
					CancelInvoke();
				}
			}

			HUDEventControlButton hudButton = args as HUDEventControlButton;
			if (hudButton != null)
			{
				// For pointer input IsPressed plays the role of WasPressed, and any callback made
				// while the button is not pressed is treated as the release.
				if ( hudButton.IsPressed )
					Invoke("UpTabInvoke", 0.5f);
				else
				{
					if (! IsInvoking("UpTabCount") )
						UpCount();
					
					CancelInvoke();
				}
			}
		}

		/// <summary>
		/// Same press-and-hold timing as OnUp, but it drives DownCount, DownTabInvoke and
		/// DownTabCount.
		/// </summary>
		void OnDown(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null)
			{
				if ( bind.WasPressed )
					Invoke("DownTabInvoke", 0.5f);
				else if ( bind.WasReleased )
				{
					if (! IsInvoking("DownTabCount") )
						DownCount();

					CancelInvoke();
				}
			}

			HUDEventControlButton hudButton = args as HUDEventControlButton;
			if (hudButton != null)
			{
				if ( hudButton.IsPressed )
					Invoke("DownTabInvoke", 0.5f);
				else
				{
					if (! IsInvoking("DownTabCount") )
						DownCount();
					
					CancelInvoke();
				}
			}
		}


		protected virtual void Confirm(object args)
		{
			// Without a sell screen nothing happens and the popup stays open; otherwise the chosen
			// count is handed over before the popup returns to the previous state.
			if (m_hudSell != null)
			{
				m_hudSell.AddConfirm(m_count);
				m_hudMng.PrevState();
			}
		}

		protected virtual void Exit()
		{
			m_hudMng.PrevState();
		}

		void OnChangedDevice(BindingSourceType bindType)
		{
			// None and mouse input send Event_CountOff. A device source sends Event_CountOn only
			// when an active device exists and is named neither "Touch Input Device" nor "None".
			// Every other type sends Off.
			if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_CountOff");
			}
			else if (bindType == BindingSourceType.DeviceBindingSource)
			{
				if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
					m_hudMng.m_fsmPadControl.SendEvent("Event_CountOn");
				else
					m_hudMng.m_fsmPadControl.SendEvent("Event_CountOff");
			}
			else
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_CountOff");
			}
		}
	}
}
