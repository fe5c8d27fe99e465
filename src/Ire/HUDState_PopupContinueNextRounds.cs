/*
 * Confirms moving on to the next cycle; Confirm calls NextRounds on the previous state only when
 * that state is the world HUD state.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup continue next rounds.
	/// </summary>
	public class HUDState_PopupContinueNextRounds : HUDState_PopupContinue
	{
		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueNextRounds";
		}
		
		#endregion

		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements

		public override void StateEnable ()
		{
			base.StateEnable ();

			m_labelTitle.text = Util.LocalizedNameString("Next_Cycle_Confirmation");
			m_labelDescription.text = Util.LocalizedContentsString("Next_Cycle_Confirmation");
		}

		protected override void Confirm( object args )
		{
			HUDState prevState = m_hudMng.GetPrevState ();
			if (prevState == null)
				return;

			// The popup does not leave by itself here, and any other previous state makes
			// confirming do nothing.
			HUDState_World world = prevState as HUDState_World;
			if (world != null)
			{
				world.NextRounds ();
			}
		}
		
		#endregion
    }
}
