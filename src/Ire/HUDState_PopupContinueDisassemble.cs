/*
 * Confirms disassembling an item in the forge. Confirm acts only when the previous state is the
 * forge disassemble state: it calls DisassembleConfirm there and then returns to that state;
 * otherwise the popup stays open.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup continue disassemble.
	/// </summary>
	public class HUDState_PopupContinueDisassemble : HUDState_PopupContinue
	{
		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueDisassemble";
		}
		
		#endregion

		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements

		public override void StateEnable ()
		{
			base.StateEnable ();

			m_labelTitle.text = Util.LocalizedNameString("Forge_Disassemble_Confirmation");
			m_labelDescription.text = Util.LocalizedContentsString("Forge_Disassemble_Confirmation");
		}

		protected override void Confirm( object args )
		{
			HUDState prevState = m_hudMng.GetPrevState ();
			if (prevState == null)
				return;

			HUDState_ForgeDisassemble forgeDisassemble = prevState as HUDState_ForgeDisassemble;
			if (forgeDisassemble != null)
			{
				forgeDisassemble.DisassembleConfirm ();

				// DisassembleConfirm is called before PrevState changes the current state.
				m_hudMng.PrevState ();
			}
		}
		
		#endregion
    }
}
