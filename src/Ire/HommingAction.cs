/*
 * Homing projectile. Init aims the first heading at the target, or at Distance straight ahead when
 * there is none, and makes the rigidbody kinematic. Each FixedUpdate bends the heading toward the
 * target center and moves Speed times fixedDeltaTime. Once the travelled distance reaches Distance
 * it calls OnArrive, which then repeats each step but returns early while Destroy is pending.
 */
using System;
using UnityEngine;

// 방향 유도 원거리 발사 물리, 위치 이동, 도착시 이펙트 발동, 데미지 발생 영역 있음
namespace Ire
{
	public class HommingAction : MoveAction {
		MoveController targetController;

		Vector3 curDir = Vector3.zero;
		float mileage;

		public override void Init(MoveController creator, MoveController target, SDataAction action_data) {
			base.Init(creator, target, action_data);

			targetController = target;


			Vector3 fromPos = cachedTransform.position;

			Vector3 toPos = Vector3.zero;
			if (targetController != null){
				toPos = targetController.CachedTransform.position;
			} else {
				toPos = cachedTransform.position + cachedTransform.forward * action_data.Distance;
			}
			curDir = toPos - fromPos;
			curDir.Normalize();

			mileage = 0.0f;

            if(GetComponent<Rigidbody>() != null) {
                GetComponent<Rigidbody>().isKinematic = true;  //prevent moving with shot
            }
        }
        private void FixedUpdate() {
			Vector3 fromPos = cachedTransform.position;
            
            Vector3 toPos = Vector3.zero;
			if (targetController != null){
				toPos = targetController.GetCenter();
			} else {
				toPos = transform.position + transform.forward * actionData.Distance;
			}
            Vector3 dir = toPos - fromPos;
            dir.Normalize();

            // Larger Angle turns more slowly. Example: with Angle 10, a heading along x and the
            // target along z, curDir becomes (1.1,0,0.1) before normalizing, a turn of about 5
            // degrees.
            curDir += (curDir + dir) / actionData.Angle;
            curDir.Normalize();

			Vector3 movePos = curDir * Time.fixedDeltaTime * actionData.Speed;
            mileage += movePos.magnitude;

			cachedTransform.position = fromPos + movePos;
            cachedTransform.forward = movePos;           

			if (mileage >= actionData.Distance)
				OnArrive();
		}
	}
}
