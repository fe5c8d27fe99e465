/*
 * Asks the player to confirm buying an item with gems, then reports the item's index to a callback
 * supplied by the caller. SetItem must be called before the state is enabled, because StateEnable
 * reads the name and price to build the text and to enable or disable the confirm button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup buy.
	/// </summary>
	public class HUDState_PopupContinueBuy : HUDState_PopupContinue
	{
		// Variable parameters.
		#region variable parameters

		private string	m_strItem;
		private int	m_priceGem;
		private int	m_indxItem;
		public Action<int> OnEventBuyItem;

		/// <summary>
		/// Set by a successful Confirm, so StateDisable hides the panel instantly instead of fading
		/// it.
		/// </summary>
		private bool	m_bConfirm;

		#endregion

		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueBuy";
		}
		
		#endregion

		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements

		public override void StateEnable ()
		{
			base.StateEnable ();

			m_labelTitle.text = Util.LocalizedNameString("BUYITEM");
			m_labelDescription.text = Util.sb.AppendFormat (Util.LocalizedContentsString("BUYITEM"), m_strItem).ToString ();
			// Util.sb is a shared builder, so it is emptied right after use.
			Util.sb.Remove (0, Util.sb.Length);

			m_bConfirm = false;

			// With 40 gems and a price of 50, the confirm button is disabled and Confirm then
			// returns early.
			if (Player.Instance.Gem < m_priceGem)
			{
				m_btConfirm.SetDisable ();
			}
			else
			{
				m_btConfirm.SetEnable ();
			}
		}

		public override void StateDisable ()
		{
			(m_hudMng as HudWorldMng).LinkEventControls ();
			if (!m_bConfirm)
				(m_hudMng as HudWorldMng).PopupFadeOut (m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.7f);
			else
			{
				m_widget.gameObject.SetActive (false);	
				m_sprFadeFront.gameObject.SetActive (false);	
			}
			UnLinkEventControls ();

			m_hudMng.m_fsmPadControl.SendEvent ("Event_ContinueOff");
		}

		protected override void Confirm( object args )
		{
			if (!m_btConfirm.m_button.isEnabled)
				return;
			
			HUDState prevState = m_hudMng.GetPrevState ();
			if (prevState == null)
				return;

			m_bConfirm = true;

			// The popup leaves through Exit before the purchase callback runs.
			Exit ();

			OnEventBuyItem (m_indxItem);
		}
		
		#endregion

		// Variable methods.
		#region variable methods

		/// <summary>
		/// Sets the item.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="priceGem">Price gem.</param>
		/// <param name="indx">Indx.</param>
		/// <param name="onEvent">On event.</param>
		public void SetItem(string item, int priceGem, int indx, Action<int> onEvent)
		{
			m_strItem = item;
			m_priceGem = priceGem;
			m_indxItem = indx;
			OnEventBuyItem = onEvent;
		}

		#endregion
    }
}
