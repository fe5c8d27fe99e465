/*
 * Confirms starting a new game, then wipes saved user data and the player's ability lists before
 * invoking the callback passed to SetEvent. StateDisable here always hides the panel immediately,
 * without relinking world controls or fading.
 */
using System;
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup continue new.
	/// </summary>
	public class HUDState_PopupContinueNew : HUDState_PopupContinue
	{
		// Field parameters.
		#region field parameters

		public Action OnEventNew;

		#endregion

		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueNew";
		}
		
		#endregion

		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements

		public override void StateEnable ()
		{
			base.StateEnable ();

			m_labelTitle.text = Util.LocalizedNameString("Title_option2_Popup");
			m_labelDescription.text = Util.LocalizedContentsString("Title_option2_Popup");
		}

		public override void StateDisable ()
		{
			m_widget.gameObject.SetActive (false);	
			m_sprFadeFront.gameObject.SetActive (false);	
			UnLinkEventControls ();

			m_hudMng.m_fsmPadControl.SendEvent ("Event_ContinueOff");
		}

		protected override void Confirm( object args )
		{
			// Without a previous state, nothing is cleared and the callback does not run.
			HUDState prevState = m_hudMng.GetPrevState ();
			if (prevState == null)
				return;

			// Exit this Popup.
			Exit ();

			SaveDataMgr.ClearUserData ();
			Player.Instance.IsInitialize = false;

			// Each list is cleared only when it exists.
			if (Player.Instance.ListAbilities != null)
				Player.Instance.ListAbilities.Clear ();

			if (Player.Instance.ListAbilityLevels != null)
				Player.Instance.ListAbilityLevels.Clear ();
			
			// SetEvent must have been called first, as the callback is invoked directly.
			OnEventNew ();
		}

		/// <summary>
		/// Sets the event.
		/// </summary>
		/// <param name="onEvent">On event.</param>
		public void SetEvent(Action onEvent)
		{
			OnEventNew = onEvent;
		}

		#endregion
    }
}
