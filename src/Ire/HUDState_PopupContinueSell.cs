/*
 * Confirms selling an item in the forge; Confirm calls SellConfirm on the previous forge sell
 * state and then returns to it.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Sell.
	/// </summary>
	public class HUDState_PopupContinueSell : HUDState_PopupContinue
	{
		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueSell";
		}
		
		#endregion
		
		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements
		
		public override void StateEnable ()
		{
			base.StateEnable ();

			m_labelTitle.text = Util.LocalizedNameString("Forge_Sell_Confirmation");
			m_labelDescription.text = Util.LocalizedContentsString("Forge_Sell_Confirmation");
		}

		protected override void Confirm( object args )
		{
			HUDState prevState = m_hudMng.GetPrevState ();
			if (prevState == null)
				return;

			HUDState_ForgeSell forgeSell = prevState as HUDState_ForgeSell;
			if (forgeSell != null)
			{
				// The sale runs before PrevState, and any other previous state makes confirming do
				// nothing.
				forgeSell.SellConfirm ();

				m_hudMng.PrevState ();
			}
		}

		#endregion
    }
}
