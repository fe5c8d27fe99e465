/*
 * Passive figure that runs no per-frame logic and passes commands straight to its animation. It
 * reports the grade of a weapon set through SetWeapon, or the base grade when none is set.
 */
using UnityEngine;

namespace Ire
{
	[RequireComponent(typeof(CharacterController))]
	public class DummyController : MoveController
	{
		private SDataItem weapon;
		
		protected override void Update ()
		{
			
		}
		
		public override void SetCommand (Vector3 move_input, Command cmd, bool is_playerinput)
		{
			characterAnimation.SetCommand(move_input, cmd);
		}
		
		public void SetWeapon(SDataItem weapon)
		{
			this.weapon = weapon;
		}
		
		public override int GetWeaponGrade ()
		{
			if( weapon != null )
			{
				return weapon.Grade;
			}
			return base.GetWeaponGrade();
		}
	}
}
