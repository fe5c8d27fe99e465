/*
 * Arcing projectile driven by physics. Init aims at the target center or at Distance ahead,
 * pitches up by Angle, asks TrajectoryHelper for the launch velocity to the ground contact below
 * that point and gives it to a non-kinematic rigidbody. Update counts down the computed flight
 * time plus one second and then calls OnArrive once. Earlier contact with ground, wall or a victim
 * still arrives through MoveAction.OnHit.
 */
using UnityEngine;

// 곡선 방식의 원거리 발사 물리, 위치 이동, 도착시 이펙트 발동, 사이즈가 있어 타격을 할 수 있다    
namespace Ire
{
	public class ThrowAction : MoveAction
    {
        TrajectoryHelper trajectoryHelper;
        /// <summary>
        /// A value of -1 means no countdown; it stays -1 if the TrajectoryHelper cannot be added,
        /// leaving arrival to contacts.
        /// </summary>
        float holdTime = -1.0f;

        public override void Init(MoveController creator, MoveController target, SDataAction action_data) {
			base.Init(creator, target, action_data);

            trajectoryHelper = gameObject.AddComponent(typeof(TrajectoryHelper)) as TrajectoryHelper;
            if (trajectoryHelper != null) {
				
				Vector3 target_position = Vector3.zero;
				if(action_data.Aim && target != null) {
					target_position = target.GetCenter();
					// Faces along the line from the creator to the target, not from the action's
					// own position.
					cachedTransform.forward = target_position - creator.CachedTransform.position;
				} else {
					target_position = cachedTransform.position + cachedTransform.forward * action_data.Distance;
				}




                // In Unity a positive x rotation pitches the nose down, so 360 - Angle pitches it
                // up: Angle 30 gives 330, a nose 30 degrees up.
                cachedTransform.rotation *= Quaternion.Euler(new Vector3((360-actionData.Angle), 0, 0));

                Vector3 ground_contact = Util.GetGroundContact(target_position);
				Vector3 velocity = trajectoryHelper.GetVelocityWithAngleAndTarget(cachedTransform, ground_contact, actionData.Angle);


                if (GetComponent<Rigidbody>() != null) {
                    GetComponent<Rigidbody>().mass = 1.0f;
                    GetComponent<Rigidbody>().isKinematic = false;
                    GetComponent<Rigidbody>().velocity = velocity;
                }

                // One second of margin beyond the computed flight time before a forced arrival.
                holdTime = 1.0f;
                holdTime += trajectoryHelper.TimeToReachTarget(velocity, actionData.Angle, cachedTransform.position.y, ground_contact.y);
            }
        }

        protected override void Update()
        {
            base.Update();

            if (holdTime > 0.0f) {
                holdTime -= Time.deltaTime;
                if (holdTime <= 0.0f) {
                    OnArrive();
                    holdTime = -1.0f;
                }
            }
        }
    }
}
