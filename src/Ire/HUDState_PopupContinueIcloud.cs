/*
 * Confirms a cloud download or upload, chosen by SetOn before the state is enabled. Confirm hides
 * the panel when the cloud can be used and fetches the cloud save info. OnFetched then either
 * stores that info and hands over to the PopupCloudChoose state, or, when there is no cloud file,
 * exits for a download or uploads straight away for an upload.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace Ire
{
	/// <summary>
	/// Hudstate popup continue icloud.
	/// </summary>
	public class HUDState_PopupContinueIcloud : HUDState_PopupContinue
	{
		// Field parameters.
		#region field parameters

		public HUDState_PopupCloudChoose	m_stateChoose;
		/// <summary>
		/// True means download and false means upload; the flag picks both the text and what
		/// OnFetched does.
		/// </summary>
		private bool	m_bOn;
		
		#endregion

		// Monobehaviour methods.
		#region MonoBehaviour
		
		private void Awake()
		{
			m_stateName = "PopupContinueIcloud";
		}

		#endregion

		// Hudstatepopupcontinue implements.
		#region HUDState_PopupContinue implements

		public override void StateEnable ()
		{
			base.StateEnable ();

			if (m_bOn)
			{
				m_labelTitle.text = Util.LocalizedNameString("iCloud_Download_Confirmation");
				m_labelDescription.text = Util.LocalizedContentsString("iCloud_Download_Confirmation");
			}
			else
			{
				m_labelTitle.text = Util.LocalizedNameString("iCloud_Upload_Confirmation");
				m_labelDescription.text = Util.LocalizedContentsString("iCloud_Upload_Confirmation");
			}
		}

		protected override void Confirm( object args )
		{
			// The fetch starts even when the cloud cannot be used; in that case the panel simply
			// stays visible.
			if (CloudMgr.CanUseCloud ())
			{
				m_widget.gameObject.SetActive (false);
			}

			CloudMgr.Fetch (OnFetched);
		}

		private void OnFetched(SaveFileInfo file_info)
		{
			if (m_bOn)
			{
				if (file_info == null)
				{
					Exit ();
					return;
				}

				m_hudMng.CloudSave = file_info;

				// The choose state is told the direction before the transition to it.
				m_stateChoose.SetOn (m_bOn);

				m_hudMng.NextState ("PopupCloudChoose");
			}
			else
			{
				if (file_info == null)
				{
					CloudMgr.Upload (OnEndUpload);
					return;
				}

				m_hudMng.CloudSave = file_info;

				m_stateChoose.SetOn (m_bOn);

				m_hudMng.NextState ("PopupCloudChoose");
			}
		}

		private void OnEndUpload( bool success )
		{
			if (!success)
			{
			}

			// The manager returns to its first state whether or not the upload succeeded.
			m_hudMng.FirstState ();
		}

		/// <summary>
		/// Sets the on.
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetOn( bool flag )
		{
			m_bOn = flag;
		}

		#endregion
    }
}
