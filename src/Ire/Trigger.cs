/*
 * Turns its collider into a trigger on the trigger layer and, when an object tagged Player enters,
 * stays or leaves, calls the named public parameterless methods on the configured components
 * through reflection. With eventDistance 0, every stay frame fires StayTrigger; otherwise each
 * stay frame fires EventInTrigger when the player is within eventDistance and EventOutTrigger when
 * farther away. Enter and exit report whether the collider was the player, for subclasses that
 * override them.
 */
using UnityEngine;
using System.Reflection;

namespace Ire
{
	[RequireComponent(typeof(Collider))]
	public class Trigger : MonoBehaviour
	{
		public ComponentBinding[] InTrigger;
		public ComponentBinding[] StayTrigger;
		public ComponentBinding[] OutTrigger;

		public ComponentBinding[] EventInTrigger;
		public ComponentBinding[] EventOutTrigger;

		public float eventDistance = 0.0f;

		protected virtual void Awake()
		{
			GetComponent<Collider>().isTrigger = true;
			gameObject.layer = LayerMask.NameToLayer("trigger");
		}

		protected virtual bool OnTriggerEnter(Collider collider)
		{
			if (collider.CompareTag("Player"))
			{
				BroadCastEvent(InTrigger);
				return true;
			}
			return false;
		}

		protected virtual bool OnTriggerExit(Collider collider)
		{
			if (collider.CompareTag("Player"))
			{
				BroadCastEvent(OutTrigger);
				return true;
			}
			return false;
		}

		protected virtual void OnTriggerStay(Collider collider)
		{
			if (eventDistance == 0.0f)
			{
				if (collider.CompareTag("Player"))
				{
					BroadCastEvent(StayTrigger);
				}
			}
			else
			{
				if (collider.CompareTag("Player"))
				{
					// Squared values avoid a square root: with eventDistance 2 the limit is 4, so
					// a player 1.5 units away (2.25) counts as inside.
					float sqrDistance = Vector3.SqrMagnitude(this.transform.position - collider.transform.position);
					if (sqrDistance <= (eventDistance * eventDistance))
					{
						BroadCastEvent(EventInTrigger);
					}
					else
					{
						BroadCastEvent(EventOutTrigger);
					}
				}
			}
		}

		/// <summary>
		/// Removes only this component; Destroy below removes the whole GameObject.
		/// </summary>
		public virtual void End()
		{
			Destroy(this);
		}

		public void Destroy()
		{
			Destroy(this.gameObject);
		}

		protected void BroadCastEvent(ComponentBinding[] bindings)
		{
			if (bindings != null)
			{
				for (int i = 0, max_i = bindings.Length; i < max_i; ++i)
				{
					ComponentBinding cb = bindings[i];
					if (cb.component != null)
					{
						cb.component.GetType().InvokeMember(cb.method,
						                                    BindingFlags.Public | BindingFlags.Instance |
						                                    BindingFlags.InvokeMethod,
						                                    null, cb.component, null);
					}
				}
			}
		}
	}
}
