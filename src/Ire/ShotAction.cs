/*
 * Straight-line projectile. Init lifts the start point above nearby ground and picks the
 * destination: the target center when Aim is set and there is a target, otherwise Distance ahead.
 * iTween then moves it linearly at Speed and calls OnArrive on completion, with the rigidbody
 * kinematic.
 */
using UnityEngine;
using System.Collections;

// 실선 방식의 원거리 발사 물리, 위치 이동, 도착시 이펙트 발동, 사이즈가 있어 타격을 할 수 있다
namespace Ire
{
	public class ShotAction : MoveAction {

        public override void Init(MoveController creator, MoveController target, SDataAction action_data) {
			base.Init(creator, target, action_data);

            Vector3 fromPos = cachedTransform.position;

            // Example: a collider 1 tall gives a reach of 0.6; ground found within that reach sets
            // the start to 0.6 above the hit point.
            float distance = (GetComponent<Collider>().bounds.size.y + 0.2f) * 0.5f;

            int ground_layer = 1 << LayerMask.NameToLayer("ground");
            RaycastHit rayhit;
            if(Physics.Raycast(fromPos, -Vector3.up, out rayhit, distance, ground_layer)) {
                fromPos.y = rayhit.point.y + distance;
            }

            cachedTransform.position = fromPos;
            
            Vector3 toPos = Vector3.zero;
            if (action_data.Aim && target != null){
				toPos = target.GetCenter();
			} else {
				toPos = cachedTransform.position + cachedTransform.forward * action_data.Distance;
			}

            
            Hashtable ht = new Hashtable();
            ht.Add( "position", toPos);
            ht.Add( "speed", action_data.Speed);
            ht.Add( "easetype", iTween.EaseType.linear);
            ht.Add( "oncomplete", "OnArrive");
            
            iTween.MoveTo(gameObject,ht);

            if(GetComponent<Rigidbody>() != null) {
                GetComponent<Rigidbody>().isKinematic = true;  //prevent moving with shot
            }
        }
	}
}
