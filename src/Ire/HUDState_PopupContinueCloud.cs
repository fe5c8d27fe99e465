/*
 * Confirms replacing the local save with the cloud save. On the world HUD, Confirm clears the
 * resource and player initialize flags and reloads the World scene; cancelling returns to the
 * manager's first state.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup continue cloud.
	/// </summary>
	public class HUDState_PopupContinueCloud : HUDState_PopupContinue
	{
		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueCloud";
		}
		
		#endregion

		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements

		public override void StateEnable ()
		{
			base.StateEnable ();

			m_labelTitle.text = "Cloud";
			m_labelDescription.text = "Are you sure you want to replace the current local saved file with the saved file from Cloud?";
		}
		
		protected override void Confirm( object args )
		{
			HudWorldMng worldHud = m_hudMng as HudWorldMng;
			// On any other HUD type, confirming does nothing.
			if (worldHud != null)
			{
				ResourcesMgr.isInitialize = false;
				Player.Instance.IsInitialize = false;
                SceneManager.LoadScene ("World");
			}
		}

		protected override void Exit()
		{
			m_hudMng.FirstState ();
		}
		
		#endregion
    }
}
