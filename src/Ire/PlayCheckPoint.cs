/*
 * Marks a pickable checkpoint in the play field and forwards its state changes to an item spawner.
 * Enabling and disabling the pick are edge-triggered: each raises its event with m_index only when
 * the flag actually changes. OnPicked fires its event and notifies the spawner once per instance.
 */
using UnityEngine;
using System;

namespace Ire
{
	public class PlayCheckPoint : MonoBehaviour {
		public Trigger m_trigger;
		public ItemSpawner m_itemSpawner;
		public Transform m_spotPoint;
		public int m_index;

		private bool m_isPicked = false;
		private bool m_enablePick = false;
		public bool EnablePick { get { return m_enablePick; } }

		/// <summary>
		/// Events start as empty delegates so they can be invoked before anything subscribes.
		/// </summary>
		public Action<int> OnEventEnablePick = delegate(int a) { };
		public Action<int> OnEventDisablePick = delegate(int a) { };
		public Action OnEventPicked = delegate() { };

		public void OnPicked()
		{
			if( !m_isPicked )
			{
				if( OnEventPicked != null )
				{
					OnEventPicked();
				}

				m_itemSpawner.OnPicked();
				m_isPicked = true;
			}
		}

		public void OnIdle()
		{
			m_itemSpawner.OnIdle();
		}

		public void OnHide()
		{
			// The spawner is put back to Idle state before it hides.
			m_itemSpawner.SetState( Spawner.State.Idle );
			m_itemSpawner.OnHide();
		}

		public void OnEnablePick()
		{
			if( !m_enablePick )
			{
				if( OnEventEnablePick != null )
				{
					OnEventEnablePick( m_index );
				}

				m_enablePick = true;
			}
		}

		public void OnDisablePick()
		{
			if( m_enablePick )
			{
				if( OnEventDisablePick != null )
				{
					OnEventDisablePick( m_index );
				}

				m_enablePick = false;
			}
		}

		void OnDestroy()
		{
			m_trigger		= null;
			m_itemSpawner	= null;
			m_spotPoint		= null;
		}
	}	
}
