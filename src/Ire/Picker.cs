using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Pick-up marker. While it is enabled and usable, the local player is "in" when inside its
	/// trigger or within pickDistance of its mark; the stage HUD then offers the pick button and
	/// calls OnTriggerHit, which calls the hit bindings (e.g. BreakablePart.OnPicked).
	/// </summary>
	public class Picker : Trigger
	{
		public ComponentBinding[] HitTrigger = new ComponentBinding[0];
		/// <summary>
		/// Shown at the mark; an empty object is used when none is set.
		/// </summary>
		public GameObject markPrefab;
		public float pickDistance = 2.0f;

		bool isUsable = true;
		bool isInTrigger = false;
		GameObject mark = null;
		GameMgr gameMgr = null;

		public bool Is_In
		{
			get { return enabled && isUsable && (isInTrigger || IsNearMark()); }
		}

		// A picker added at run time (on a breakable part) may have no collider of its own.
		protected override void Awake()
		{
			if (GetComponent<Collider>() != null)
			{
				base.Awake();
			}
		}

		protected override bool OnTriggerEnter(Collider collider)
		{
			if (base.OnTriggerEnter(collider))
			{
				isInTrigger = true;
				return true;
			}
			return false;
		}

		protected override bool OnTriggerExit(Collider collider)
		{
			if (base.OnTriggerExit(collider))
			{
				isInTrigger = false;
				return true;
			}
			return false;
		}

		public void AddHitBinding(Component target, string method)
		{
			ComponentBinding binding = new ComponentBinding();
			binding.component = target;
			binding.method = method;

			ComponentBinding[] bindings = new ComponentBinding[HitTrigger.Length + 1];
			HitTrigger.CopyTo(bindings, 0);
			bindings[HitTrigger.Length] = binding;
			HitTrigger = bindings;
		}

		public void OnTriggerHit()
		{
			if (isUsable)
			{
				BroadCastEvent(HitTrigger);
			}
		}

		public void Usable()
		{
			isUsable = true;
		}

		public void UnUsable()
		{
			isUsable = false;
		}

		/// <summary>
		/// Places the mark, which follows this object from then on.
		/// </summary>
		public void SetMark(Vector3 pos, Quaternion rot)
		{
			RemoveMark();

			mark = (markPrefab != null) ? Instantiate(markPrefab, pos, rot) as GameObject : new GameObject("PickMark");
			Transform markTransform = mark.transform;
			markTransform.position = pos;
			markTransform.rotation = rot;
			markTransform.parent = transform;
			mark.layer = LayerMask.NameToLayer(Define.Layer_Picker);
		}

		public void RemoveMark()
		{
			if (mark != null)
			{
				Destroy(mark);
				mark = null;
			}
		}

		public override void End()
		{
			RemoveMark();
			base.End();
		}

		void OnDestroy()
		{
			RemoveMark();
		}

		bool IsNearMark()
		{
			if (mark == null)
			{
				return false;
			}
			if (gameMgr == null)
			{
				gameMgr = Util.GetGameManager();
			}
			if (gameMgr == null || gameMgr.LocalPlayer == null)
			{
				return false;
			}

			Vector3 offset = gameMgr.LocalPlayer.CachedTransform.position - mark.transform.position;
			offset.y = 0.0f;
			return offset.sqrMagnitude <= pickDistance * pickDistance;
		}
	}
}
