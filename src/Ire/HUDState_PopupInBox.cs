/*
 * Shows a reward popup with an icon and a +amount label for gems, coins or a named sprite.
 * SetInboxType must be called before the state is enabled, since StateEnable reads the stored
 * type, icon and value. While enabled, the world HUD's controls are detached and the popup handles
 * input alone. Confirming resets the world player-info FSM and returns to the previous state;
 * device changes drive the Event_InboxOn and Event_InboxOff pad prompts.
 */
using System;
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup in box.
	/// </summary>
	public class HUDState_PopupInBox : HUDState
	{
		// Enum type.
		#region enums
		
		public enum InBoxType
		{
			/// <summary>
			/// Picks the default icon when no sprite name is given.
			/// </summary>
			Gem,
			Coin
		}
		
		#endregion

		// Field parameters.
		#region field parameters
		
		[Space (10.0f)]
		public UISprite	m_sprFadeFront;

		[Space (10.0f)]
		[Header ("Buttons")]
		public HUDEventControlButton	m_btConfirm;
		
		public UILabel	m_labelValue;
		public UISprite m_sprIcon;

		/// <summary>
		/// A null or empty m_strIcon means the icon comes from m_inboxType.
		/// </summary>
		private InBoxType	m_inboxType;
		private int	m_value;
		private string	m_strIcon;
		
		#endregion

		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupInBox";
		}
		
		#endregion

		// Hudstatepopupinbox implements.
		#region HUDState_PopupInBox implements

		/// <summary>
		/// Initialize the specified hudMng and state.
		/// </summary>
		/// <param name="hudMng">Hud`mng.</param>
		/// <param name="state">State.</param>
		public override void Initialize (HudMng hudMng, int state)
		{
			// Repeated calls are ignored, keeping the first manager and state index.
			if (m_bInitialize) return;
			m_bInitialize = true;
			
			m_hudMng = hudMng;
			m_state = state;
			
			// HUD initialize.
			HUD_Initialize ();
		}
		
		/// <summary>
		/// Both casts require a world HUD manager; world controls are unlinked before the popup
		/// links its own, so one press does not reach both.
		/// </summary>
		public override void StateEnable ()
		{
			(m_hudMng as HudWorldMng).UnLinkEventControls ();
			(m_hudMng as HudWorldMng).PopupFadeIn (m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);

			LinkEventControls ();

			// With no icon name, Gem shows Button_GemButton and Coin shows Button_CoinButton; a
			// given name is used as is.
			if (string.IsNullOrEmpty (m_strIcon))
			{
				switch (m_inboxType)
				{
				case InBoxType.Gem:
					m_sprIcon.spriteName = "Button_GemButton";
					break;

				case InBoxType.Coin:
					m_sprIcon.spriteName = "Button_CoinButton";
					break;
				}
			}
			else
			{
				m_sprIcon.spriteName = m_strIcon;
			}

			// A value of 500 is shown as + followed by whatever Util.ConvertNumberForm returns for
			// 500.
			m_labelValue.text = Util.AppendString ("+", Util.ConvertNumberForm (m_value));

			// Sets the pad prompt for the current input type right away instead of waiting for a
			// change event.
			OnChangedDevice (m_hudMng.m_bindControls.PlayerActions.LastInputType);
		}
		
		/// <summary>
		/// Unlike the continue popups, the fade-out always runs here.
		/// </summary>
		public override void StateDisable ()
		{
			(m_hudMng as HudWorldMng).LinkEventControls ();
			(m_hudMng as HudWorldMng).PopupFadeOut (m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);
			UnLinkEventControls ();

			m_hudMng.m_fsmPadControl.SendEvent ("Event_InboxOff");
		}

		public override void UpdateProcessing ()
		{
		}
		
		public override void Destroy ()
		{
			// HUD destroy.
			HUD_Destroy ();
		}
		
		#endregion

		// Hudstatepopupinbox methods.
		#region HUDState_PopupInBox methods

		private void HUD_Initialize()
		{
		}

		private void HUD_Destroy()
		{
		}

		/// <summary>
		/// Must stay paired with UnLinkEventControls: A, Back and the on-screen button confirm,
		/// while B, X, Y, the shoulder buttons and Pause go to OnNextScene.
		/// </summary>
		private void LinkEventControls()
		{
			// Link action button
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnConfirm;
			m_hudMng.m_bindControls.OnActionB += OnNextScene;
			m_hudMng.m_bindControls.OnActionX += OnNextScene;
			m_hudMng.m_bindControls.OnActionY += OnNextScene;
			m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
			m_hudMng.m_bindControls.OnPause += OnNextScene;
			m_hudMng.m_bindControls.OnBack += OnConfirm;

			m_btConfirm.OnEventClick += OnConfirm;

			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
		}

		private void UnLinkEventControls()
		{
			// UnLink action button
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnConfirm;
			m_hudMng.m_bindControls.OnActionB -= OnNextScene;
			m_hudMng.m_bindControls.OnActionX -= OnNextScene;
			m_hudMng.m_bindControls.OnActionY -= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
			m_hudMng.m_bindControls.OnPause -= OnNextScene;
			m_hudMng.m_bindControls.OnBack -= OnConfirm;
			
			m_btConfirm.OnEventClick -= OnConfirm;

			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		private void OnActionNone( object args )
		{
		}
		
		private void OnNextScene( object args )
		{
			PlayerAction pa = args as PlayerAction;
			if (pa != null && pa.WasPressed)
			{

			}
			
			HUDEventControl eventControl = args as HUDEventControl;
			if (eventControl != null)
			{
				
			}
		}

		private void OnCancel( object args )
		{
			PlayerAction pa = args as PlayerAction;
			if (pa != null && pa.WasPressed)
			{
				Exit ();
			}
			
			HUDEventControl eventControl = args as HUDEventControl;
			if (eventControl != null)
			{
				Exit ();
			}
		}
		
		/// <summary>
		/// Pad actions confirm only on the frame the button was pressed, while clicks arriving as
		/// HUDEventControl confirm at once.
		/// </summary>
		private void OnConfirm( object args )
		{
			PlayerAction pa = args as PlayerAction;
			if (pa != null && pa.WasPressed)
			{
				Confirm (args);
			}
			
			HUDEventControl eventControl = args as HUDEventControl;
			if (eventControl != null)
			{
				Confirm (args);
			}
		}

		protected virtual void Confirm( object args )
		{
			HudWorldMng worldHud = m_hudMng as HudWorldMng;
			if (worldHud != null)
			{
				// Only the world HUD has the player-info FSM; on other managers the popup just
				// exits.
				worldHud.m_fsmPlayerInfo.SendEvent ("Event_Init");
			}

			Exit ();
		}

		protected virtual void Exit()
		{
			m_hudMng.PrevState ();
		}

		/// <summary>
		/// Sets the type of the item.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="value">Value.</param>
		public void SetInboxType(InBoxType type, int value)
		{
			// Clearing the icon name makes the next enable use the type's default icon:
			// SetInboxType("X", 5) followed by SetInboxType(InBoxType.Coin, 10) shows
			// Button_CoinButton with the value 10.
			m_inboxType = type;
			m_value = value;
			m_strIcon = null;
		}

		/// <summary>
		/// m_inboxType keeps its previous value; only the icon name and amount change.
		/// </summary>
		public void SetInboxType(string icon, int value)
		{
			m_strIcon = icon;
			m_value = value;
		}

		/// <summary>
		/// Only a physical device not named after the touch device or None turns the prompt on;
		/// None, mouse and other sources turn it off.
		/// </summary>
		private void OnChangedDevice( BindingSourceType bindType )
		{
			if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
			{
				m_hudMng.m_fsmPadControl.SendEvent ("Event_InboxOff");
			}
			else if (bindType == BindingSourceType.DeviceBindingSource)
			{
				if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
				{
					m_hudMng.m_fsmPadControl.SendEvent ("Event_InboxOn");
				}
				else
				{
					m_hudMng.m_fsmPadControl.SendEvent ("Event_InboxOff");
				}
			}
			else
			{
				m_hudMng.m_fsmPadControl.SendEvent ("Event_InboxOff");
			}
		}

		#endregion
    }
}
