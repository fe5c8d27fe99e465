/*
 * Confirms using the local save instead of the cloud save, with fixed English text; both confirm
 * and cancel only return to the manager's first state.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup continue local.
	/// </summary>
	public class HUDState_PopupContinueLocal : HUDState_PopupContinue
	{
		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueLocal";
		}
		
		#endregion
		
		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements
		
		public override void StateEnable ()
		{
			base.StateEnable ();

			m_labelTitle.text = "Local";
			m_labelDescription.text = "Are you sure you want to replace the current local saved file with the saved file from Local?";
		}

		protected override void Confirm( object args )
		{
			Exit ();
		}

		/// <summary>
		/// Replaces going back one state, so cancel also lands on the first state.
		/// </summary>
		protected override void Exit()
		{
			m_hudMng.FirstState ();
		}

		#endregion
    }
}
