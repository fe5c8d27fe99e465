/*
 * Stationary repeating action that snaps to 0.2 units above the ground contact below it;
 * CreateNextAction also calls PutOnGround to place a chained copy.
 */
using UnityEngine;

// 생성 이후 무조건 발동function
namespace Ire
{
	public class FloorAction : AloneAction {

		public override void Init(MoveController creator, MoveController target, SDataAction action_data) {
			base.Init(creator, target, action_data);

			PutOnGround(cachedTransform.position);
		}

		public void PutOnGround(Vector3 pos)
		{
			Vector3 ground_contact = Util.GetGroundContact(pos);
			ground_contact.y += 0.2f;
			cachedTransform.position = ground_contact;
		}
	}
}
