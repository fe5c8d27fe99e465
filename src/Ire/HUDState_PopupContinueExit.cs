/*
 * Asks whether to quit the game, using the localized EXITGAME text; confirming calls
 * Application.Quit, and cancelling uses the base Exit back to the previous state.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup exit.
	/// </summary>
	public class HUDState_PopupContinueExit : HUDState_PopupContinue
	{
		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueExit";
		}
		
		#endregion

		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements

		public override void StateEnable ()
		{
			base.StateEnable ();

			m_labelTitle.text = Util.LocalizedNameString("EXITGAME");
			m_labelDescription.text = Util.LocalizedContentsString("EXITGAME");
		}

		/// <summary>
		/// No state change is made before quitting, and Application.Quit has no effect inside the
		/// Unity editor.
		/// </summary>
		protected override void Confirm( object args )
		{
			Application.Quit ();
		}
		
		#endregion
    }
}
