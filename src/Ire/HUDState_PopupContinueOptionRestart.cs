/*
 * Confirms restarting from the settings; Confirm asks the previous options state to reset the
 * application and makes no state change itself.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup continue option restart.
	/// </summary>
	public class HUDState_PopupContinueOptionRestart : HUDState_PopupContinue
	{
		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueOptionRestart";
		}
		
		#endregion
		
		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements
		
		public override void StateEnable ()
		{
			base.StateEnable ();

			m_labelTitle.text = Util.LocalizedNameString("Settings_Restart");
			m_labelDescription.text = Util.LocalizedContentsString("Settings_Restart");
		}

		protected override void Confirm( object args )
		{
			HUDState prevState = m_hudMng.GetPrevState ();
			if (prevState == null)
				return;
			
			// If there is no previous state, or it is not the options state, confirming does
			// nothing.
			HUDState_Option option = prevState as HUDState_Option;
			if (option != null)
			{
				option.ResetApplication ();
			}
		}
		
		#endregion
    }
}
