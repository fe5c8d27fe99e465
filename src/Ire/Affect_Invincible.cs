/*
 * Makes the target invincible for the affect data's HoldTime when acting; there is no Stop
 * override here to end it early.
 */
using UnityEngine;


namespace Ire{
	public class Affect_Invincible : Affect 
	{

		public Affect_Invincible() 
		{
		}

		public override void Init(
			MoveController creator, 
			MoveController target,
			ActionType action_type, 
			SDataAffect affect_data, 
			Vector3 attack_dir) 
		{
			base.Init(creator, target, action_type, affect_data, attack_dir);
		}

		protected override void Act() 
		{
			target.Invincible(affectData.HoldTime);
		}
	}
	

}
