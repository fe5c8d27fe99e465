/*
 * Serves as the base yes/no confirmation popup that the HUD manager's state machine enables and
 * disables. StateEnable shows the panel and its dimming backdrop, takes input over from the world
 * HUD and subscribes the pad actions and on-screen buttons. StateDisable reverses each step, and
 * when another popup state follows, it hides the panel at once instead of fading it. Confirm input
 * reaches the virtual Confirm and cancel input reaches the virtual Exit, which the derived popups
 * override with their own action. Device changes drive the pad-prompt FSM through Event_ContinueOn
 * and Event_ContinueOff.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup continue.
	/// </summary>
	public class HUDState_PopupContinue : HUDState
	{
		// Field parameters.
		#region field parameters
		
		[Space (10.0f)]
		public UISprite	m_sprFadeFront;

		/// <summary>
		/// Click events of both buttons are subscribed only while the state is enabled, and go to
		/// OnCancel and OnConfirm.
		/// </summary>
		[Space (10.0f)]
		[Header ("Buttons")]
		public HUDEventControlButton	m_btCancel;
		public HUDEventControlButton	m_btConfirm;
		
		/// <summary>
		/// Derived popups fill these labels in their own StateEnable, after the base call.
		/// </summary>
		public UILabel	m_labelTitle;
		public UILabel	m_labelDescription;
		
		#endregion

		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinue";
		}
		
		#endregion

		// Hudstate_popupcontinue implements.
		#region HUDState_PopupContinue implements
		
		/// <summary>
		/// Initialize the specified hudMng and state.
		/// </summary>
		/// <param name="hudMng">Hud`mng.</param>
		/// <param name="state">State.</param>
		public override void Initialize (HudMng hudMng, int state)
		{
			// Later calls are ignored, so the first manager and state index stay bound.
			if (m_bInitialize) return;
			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state = state;

			// HUD initialize.
			HUD_Initialize ();
		}

		public override void StateEnable ()
		{
			// On the world HUD the world's own controls are detached first, so a press is not
			// handled by both; the title HUD gets no fade and shows the panel with the backdrop
			// set straight to 0.7 alpha.
			if (m_hudMng is HudWorldMng)
			{
				(m_hudMng as HudWorldMng).UnLinkEventControls ();
				(m_hudMng as HudWorldMng).PopupFadeIn (m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);
			}
			else if (m_hudMng is HudTitleMng)
			{
				m_sprFadeFront.gameObject.SetActive (true);
				m_sprFadeFront.alpha = 0.7f;
				m_widget.gameObject.SetActive (true);
			}

			LinkEventControls ();

			// Sets the pad prompt for the current input type at once, since OnChangedDevice
			// otherwise runs only when the device changes.
			OnChangedDevice (m_hudMng.m_bindControls.PlayerActions.LastInputType);
		}

		public override void StateDisable ()
		{
			if (m_hudMng is HudWorldMng)
				(m_hudMng as HudWorldMng).LinkEventControls ();

			// A fade-out runs only when no state or a non-popup state follows; if one of the four
			// listed popup types follows, panel and backdrop are hidden immediately.
			if (m_hudMng.GetNextState () == null || !(m_hudMng.GetNextState () is HUDState_PopupContinue) && !(m_hudMng.GetNextState () is HUDState_PopupConfirm) && !(m_hudMng.GetNextState () is HUDState_PopupCloudChoose) && !(m_hudMng.GetNextState () is HUDState_PopupInBox))
			{
				if (m_hudMng is HudWorldMng)
					(m_hudMng as HudWorldMng).PopupFadeOut (m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);
				else if (m_hudMng is HudTitleMng)
				{
					m_widget.gameObject.SetActive (false);
					m_sprFadeFront.gameObject.SetActive (false);
				}
			}
			else
			{
				m_widget.gameObject.SetActive (false);
				m_sprFadeFront.gameObject.SetActive (false);
			}

			UnLinkEventControls ();

			// The pad prompt is turned off on every exit, whatever the device.
			m_hudMng.m_fsmPadControl.SendEvent ("Event_ContinueOff");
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

		// Hudstat_popupcontinue methods.
		#region HUDState_PopupContinue methods

		private void HUD_Initialize()
		{
		}

		private void HUD_Destroy()
		{
		}

		/// <summary>
		/// Must stay paired with UnLinkEventControls: A confirms, B and Back cancel, and X, Y, the
		/// shoulder buttons and Pause go to OnNextScene.
		/// </summary>
		protected void LinkEventControls()
		{
			// Link action button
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

		protected void UnLinkEventControls()
		{
			// UnLink action button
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

		/// <summary>
		/// Pad actions act only on the frame the button was pressed, while button clicks arriving
		/// as HUDEventControl act at once.
		/// </summary>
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

		/// <summary>
		/// The base version returns without acting; derived popups override it with their real
		/// action.
		/// </summary>
		protected virtual void Confirm( object args )
		{
			HUDState prevState = m_hudMng.GetPrevState ();

			if (prevState == null)
				return;
		}

		protected virtual void Exit()
		{
			// Back to Prev State.
			m_hudMng.PrevState ();
		}

		/// <summary>
		/// Only a physical device whose name is neither the touch device nor None turns prompts on;
		/// None, mouse and any other source, such as keys, turn them off.
		/// </summary>
		protected virtual void OnChangedDevice( BindingSourceType bindType )
		{
			if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
			{
				m_hudMng.m_fsmPadControl.SendEvent ("Event_ContinueOff");
			}
			else if (bindType == BindingSourceType.DeviceBindingSource)
			{
				if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
				{
					m_hudMng.m_fsmPadControl.SendEvent ("Event_ContinueOn");
				}
				else
				{
					m_hudMng.m_fsmPadControl.SendEvent ("Event_ContinueOff");
				}
			}
			else
			{
				m_hudMng.m_fsmPadControl.SendEvent ("Event_ContinueOff");
			}
		}

		#endregion
    }
}
