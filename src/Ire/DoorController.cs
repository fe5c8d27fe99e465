/*
 * Door whose collider blocks passage only while closed. Start applies start_state, playing only
 * the close particle, while OnOpen and OnClose switch state and particles only on a real change.
 * Reset returns the door to start_state.
 */
using UnityEngine;

namespace Ire
{
	public class DoorController : MonoBehaviour
	{
		public enum State
		{
			None,
			Open,
			Close,
		}
		
		public State start_state;
		public  ParticleSystem open_particle;		//활성화시에 켬
		public  ParticleSystem close_particle;		//비활성화시에 켬
		
		private State cur_state;
		
		void Start()
		{
			if( start_state == State.Open )
			{
				Open();
			}
			else if( start_state == State.Close )
			{
				Close();
			}
		}
		
		/// <summary>
		/// Uses OnOpen and OnClose so the matching particles play; a start_state of None leaves the
		/// door as it is.
		/// </summary>
		public void Reset()
		{
			if( start_state == State.Open )
			{
				if( cur_state == State.Close )
				{
					OnOpen();
				}
			}
			else if( start_state == State.Close )
			{
				if( cur_state == State.Open )
				{
					OnClose();
				}
			}
		}
		
		void Open()
		{
			this.GetComponent<Collider>().enabled = false;
			cur_state = State.Open;
		}
		
		void Close()
		{
			this.GetComponent<Collider>().enabled = true;
			cur_state = State.Close;
			if( close_particle != null )
				close_particle.Play(true);
		}
		
		public void OnClose()
		{
			if( cur_state == State.Close )
				return;
			
			if( open_particle != null )
				open_particle.Stop(true);
			Close();
		}
		
		public void OnOpen()
		{
			if( cur_state == State.Open )
				return;
			
			if( close_particle != null )
				close_particle.Stop(true);
			
			if( open_particle != null )
				open_particle.Play(true);
			Open();
		}
		
		/// <summary>
		/// Each time it is enabled, the door is put on the wall layer.
		/// </summary>
		void OnEnable()
		{
			this.gameObject.layer = LayerMask.NameToLayer("wall");
		}
	}
}
