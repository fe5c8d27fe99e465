/*
 * Shows a confirmation popup that spends 100 Memoryshard to reset the character's points.
 * StateEnable takes input away from the world HUD, fades the popup in, binds the pad actions and
 * the Cancel/Confirm buttons, and fills the cost label; StateDisable undoes each of these steps
 * and fades the popup out. Cancel and a successful Confirm both end in PrevState, which returns to
 * the state that opened the popup. Confirm also reaches into that previous state when it is a
 * HUDState_Character.
 */
using UnityEngine;
using InControl;

namespace Ire
{
	public class HUDState_PopupReset : HUDState
	{
		//---------------------------------------------
		// Public Members
		//---------------------------------------------
		[Space(10)]
		public UISprite			m_sprFadeFront;

		[Space(10), Header("Buttons")]
		public HUDEventControlButton	m_btCancel;
		public HUDEventControlButton	m_btConfirm;

		public UILabel			m_labelValue;


		//---------------------------------------------
		// Constructor
		//---------------------------------------------
		public HUDState_PopupReset()
		{
		}

		void Awake()
		{
			m_stateName = "PopupReset";
		}

		public override void Initialize(HudMng hudMng, int state)
		{
			// Setup runs once: later calls return at once because m_bInitialize stays true.
			if (m_bInitialize == true)
				return;

			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state = state;

			HUD_Initialize();
		}

		/// <summary>
		/// The world HUD's bindings are unlinked before this popup links its own, so each pad press
		/// reaches only the popup; StateDisable relinks them in the opposite order.
		/// </summary>
		public override void StateEnable()
		{
			((HudWorldMng)m_hudMng).UnLinkEventControls();
			((HudWorldMng)m_hudMng).PopupFadeIn(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);

			LinkEventControls();

			// Applies the current input type once on open, because the linked OnChangedDevice only
			// fires when the device changes later.
			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);

			// Built by Util.AppendString from the fixed "-100" cost, "(", the current Memoryshard
			// count and ")"; with 250 shards the parts are "-100", "(", "250", ")".
			m_labelValue.text = Util.AppendString("-100", "(", Player.Instance.Memoryshard.ToString(), ")");
		}

		public override void StateDisable()
		{
			((HudWorldMng)m_hudMng).LinkEventControls();
			((HudWorldMng)m_hudMng).PopupFadeOut(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);

			UnLinkEventControls();

			// Sent whatever the device is, so the pad-control state that OnChangedDevice may have
			// switched on does not outlive the popup.
			m_hudMng.m_fsmPadControl.SendEvent("Event_ResetOff");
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
			// Every += here has a matching -= in UnLinkEventControls; a handler missing from one
			// side would stay bound after close, or be added twice on the next open.
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnConfirm;
			m_hudMng.m_bindControls.OnActionB += OnCancel;
			m_hudMng.m_bindControls.OnActionX += OnNextScene;
			m_hudMng.m_bindControls.OnActionY += OnNextScene;
			m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
			m_hudMng.m_bindControls.OnPause += OnNextScene;
			m_hudMng.m_bindControls.OnBack += OnCancel;

			m_btCancel.OnEventClick += OnCancel;
			m_btConfirm.OnEventClick += OnConfirm;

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
			m_hudMng.m_bindControls.OnPause -= OnNextScene;
			m_hudMng.m_bindControls.OnBack -= OnCancel;

			m_btCancel.OnEventClick -= OnCancel;
			m_btConfirm.OnEventClick -= OnConfirm;

			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		void OnActionNone(object args)
		{
		}

		/// <summary>
		/// Neither input kind does anything, so X, Y, the shoulder buttons and pause have no effect
		/// while the popup is linked.
		/// </summary>
		void OnNextScene(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
			{}

			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
			{}
		}

		/// <summary>
		/// A PlayerAction counts only on the frame it was pressed, while any HUDEventControl
		/// callback counts, so pad releases are ignored.
		/// </summary>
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

		void Confirm(object args)
		{
			// Below 100 the method returns before Exit: nothing is spent and the popup stays open,
			// so 80 shards stay 80.
			if (Player.Instance.Memoryshard < 100)
				return;

			// The shards are deducted and saved before the previous state is looked at, so the
			// spend is stored even on the early return below; for example, 250 is stored as 150.
			Player.Instance.Memoryshard -= 100;
			SaveDataMgr.WriteUserData<int>("UserMemoryshard", Player.Instance.Memoryshard);
			SaveDataMgr.SaveUserData();

			HUDState hud = m_hudMng.GetPrevState();
			// With no previous state the method returns without calling Exit, so the popup stays
			// open after the spend.
			if (hud == null)
				return;

			// Only a HUDState_Character predecessor has its points reset and the player info FSM
			// sent Event_Init; after any other predecessor the popup just closes.
			HUDState_Character charHUD = hud as HUDState_Character;
			if (charHUD != null)
			{
				charHUD.ResetPoint();
				HudWorldMng worldHUD = m_hudMng as HudWorldMng;
				if (worldHUD != null)
					worldHUD.m_fsmPlayerInfo.SendEvent("Event_Init");
			}

			Exit();
		}

		void Exit()
		{
			m_hudMng.PrevState();
		}

		void OnChangedDevice(BindingSourceType bindType)
		{
			// None and mouse input send Event_ResetOff. A device source sends Event_ResetOn only
			// when an active device exists and is named neither "Touch Input Device" nor "None".
			// Every other source type sends Off.
			if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_ResetOff");
			}
			else if (bindType == BindingSourceType.DeviceBindingSource)
			{
				if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
					m_hudMng.m_fsmPadControl.SendEvent("Event_ResetOn");
				else
					m_hudMng.m_fsmPadControl.SendEvent("Event_ResetOff");
			}
			else
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_ResetOff");
			}
		}
	}
}
