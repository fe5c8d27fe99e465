/*
 * Moving hit action whose trip ends on touching ground or wall, on its first valid victim, or when
 * a subclass calls OnArrive. OnArrive stops iTween motion and schedules Destroy; when Stick is
 * positive and a victim was hit, the action first stays attached to that victim's nearest bone for
 * Stick seconds. A pending Destroy invoke works as the arrived flag that blocks later hits and
 * arrivals. Update destroys the action early if something was hit and the creator has died.
 */
using System;
using UnityEngine;

// 액션 이펙트 영역이 타격에 사용되고 이동에 마지막 도착점이 있는 타격 종류
namespace Ire
{
	public class MoveAction : OneAction {
		GameObject hit;

		public override void Init(MoveController creator, MoveController target, SDataAction action_data) {
			base.Init(creator, target, action_data);
		}

        protected override void Update() {
            base.Update();

            if(hit!=null && creator.HP != null && !creator.HP.IsAlive) {
                Destroy();
            }
        }

        protected override void OnHit(Collider other)
        {
            // A pending Destroy means the action has already arrived, so later contacts are
            // ignored.
            if (IsInvoking("Destroy"))
                return;

            // Ground and wall end the trip even when no window is open or the layer is not
            // targeted.
            if (other.gameObject.layer == LayerMask.NameToLayer("ground") || other.gameObject.layer == LayerMask.NameToLayer("wall"))
            {
                OnArrive();
                return;
            }

            if (victims == null)
                return;

            int layer = 1 << other.gameObject.layer;
            if ((target_Layers & layer) == 0)
                return;

            if (victims.Contains(other.gameObject))
                return;

            if (actionData.Target == Target.ToMe && creator.gameObject != other.gameObject)
                return;

            if (actionData.Target == Target.ToEnemy && creator.gameObject == other.gameObject)
                return;

            victims.Add(other.gameObject);
            // Count is always at least 1 after the Add, so hit is the first victim; ApplyAffect
            // still runs for this contact because the arrival check sits at the top.
            if (victims.Count > 0) {
                hit = victims[0];
                OnArrive();
            }

            ApplyAffect(other);
        }

		protected virtual void OnArrive()
		{
			if (IsInvoking("Destroy"))
				return;

			iTween.Stop(gameObject);

			// Without sticking, the action is destroyed after one physics step.
			float stick_time = Time.fixedDeltaTime;
			if (hit != null && actionData.Stick > 0.0f)
            {
				AttachActionToHit(hit.transform);
                stick_time = actionData.Stick;
			}

			Invoke("Destroy", stick_time);
		}

		/// <summary>
		/// Searches the "Bip001" hierarchy for the bone nearest the collider's center by squared
		/// distance, skipping finger, toe, prop and footsteps bones, and parents the action to that
		/// bone.
		/// </summary>
		private void AttachActionToHit(Transform parent)
		{
            Collider collider = GetComponent<Collider>();

			Transform target = Util.FindRecursively(parent, "Bip001");
            if (target != null)
            {
                float min_sqrt = float.MaxValue;
                Transform nearestBone = target;
                
                Vector3 action_center = collider.bounds.center;

                Transform[] child = target.GetComponentsInChildren<Transform>();
                for (int i=0;i<child.Length; i++)
                {
                    Transform child_transform = child[i];
                    if (!child_transform.name.StartsWith("Bip001"))
                        continue;

                    if (child_transform.name.Contains("Finger") || child_transform.name.Contains("Toe") || child_transform.name.Contains("Prop") || child_transform.name.Contains("Footsteps"))
                        continue;

                    float sqr = (child_transform.position - action_center).sqrMagnitude;
                    if (sqr < min_sqrt)
                    {
                        min_sqrt = sqr;
                        nearestBone = child_transform;
                    }
                }

                if (nearestBone != null)
                {
                    cachedTransform.position = nearestBone.position;

                    Vector3 center_delta = cachedTransform.position - collider.bounds.center;
                    cachedTransform.position += center_delta;
                    cachedTransform.parent = nearestBone;
                }
            }
            else
            {
                // A hit without a "Bip001" hierarchy just parents the action to the hit object's
                // root.
                cachedTransform.parent = parent;
            }
        }
	}
}
