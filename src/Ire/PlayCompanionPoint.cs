/*
 * A pickable point that spawns a companion through its spawner and switches its picker's
 * usability. A pick takes effect once until Reset, which undoes it by making the picker usable
 * again and despawning the companion. Enabling and disabling the pick are edge-triggered and
 * report m_index to listeners only on a real change.
 */
using UnityEngine;
using System;

namespace Ire
{
	public class PlayCompanionPoint : MonoBehaviour {
		public Picker m_picker;
		public QuestCompanionSpawner m_spawner;
		public int m_cost;

		[HideInInspector]
		public int m_index;

		private bool m_isPicked = false;
		private bool m_enablePick = false;
		public bool EnablePick { get { return m_enablePick; } }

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

				m_spawner.OnPicked();
				m_isPicked = true;
				m_picker.UnUsable();
			}
		}

		/// <summary>
		/// Does nothing unless a pick happened, so repeated Resets do not despawn twice.
		/// </summary>
		public void Reset()
		{
			if( m_isPicked )
			{
				m_isPicked = false;
				m_picker.Usable();
				m_spawner.Despawn();
			}
		}

		public void OnIdle()
		{
			m_spawner.OnIdle();
		}

		public void OnHide()
		{
			m_spawner.OnHide();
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
	}	
}
