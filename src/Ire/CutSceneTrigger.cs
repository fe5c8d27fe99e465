/*
 * Makes an invisible trigger that starts a cut scene when a Player-tagged collider enters it, and
 * when that cut scene ends, warps the local player to warpTo if one is set. It fires at most once
 * until Reset re-arms it.
 */
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Plane Phantom override script
	/// 게임 구간중 컷씬이 발생하는 트리거
	/// </summary>
	public class CutSceneTrigger : MonoBehaviour
	{
		/// <summary>
		/// Hidden from the Inspector; while it stays negative, OnTriggerEnter ignores every entry.
		/// </summary>
		[HideInInspector] public int cutSceneIndex = -1;
		public Transform warpTo = null;
		
		private GameMgr gm;
		private bool isTriggered = false;

		void Awake()
		{
			GetComponent<Renderer>().enabled = false;
		}

		void Start()
		{
			gm = Util.GetGameManager();
		}
		
		public void Reset()
		{
			isTriggered = false;
		}
		
		void OnTriggerEnter( Collider other )
		{
			if( isTriggered == true )
				return;

			if(cutSceneIndex < 0)
				return;
			
			if(other.CompareTag( Define.Tag_Player ) == false)
				return;

			if(gm != null && gm.IsSuspend == true)
				return;
						
			if(gm != null)
			{
				gm.StartCutScene( cutSceneIndex, OnEndCutScene );				
			}
			
			// Set even when gm is null, so the trigger stays spent until Reset.
			isTriggered = true;	
		}
		
		void OnEndCutScene()
		{
			if(gm != null && warpTo != null)
				gm.LocalPlayer.Warp( warpTo );
		}
	}
} // namespace Ire 
