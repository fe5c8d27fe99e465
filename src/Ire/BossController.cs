namespace Ire
{
	/// <summary>
	/// A boss monster: it gets a boss gauge with stability and name, and the position of a key
	/// boss marks where the quest ends. Groggy, it stands dazed with its breakable parts shown;
	/// a part the player picks is held for the player's part attack, and its break drops that
	/// part's items from the boss spawner.
	/// </summary>
	public class BossController : MonsterController
	{
		/// <summary>
		/// Dazed for the groggy time: the AI holds and the Groggy state shows the parts.
		/// </summary>
		public override void MakeGroggy(float hold_time)
		{
			DisableNaviAgent();
			ClearAniActions();
			if (behaviorTree != null)
			{
				behaviorTree.pauseBehavior(true);
			}
			characterAnimation.Groggy();
			if (gm != null)
			{
				gm.OnMakeGroggy(this);
			}
			base.MakeGroggy(hold_time);
		}

		/// <summary>
		/// The groggy time is over: the parts hide and the boss fights again. A part attack in
		/// progress ends the groggy itself when the part breaks.
		/// </summary>
		public override void ReleaseGroggy()
		{
			if (partAttackBy != null || !status.IsGroggy)
			{
				return;
			}
			status.EndGroggy();
			Recover();
			base.ReleaseGroggy();
		}

		/// <summary>
		/// A part of the groggy boss picked by the attacker: the attacker's part attack on it.
		/// </summary>
		public override bool OnPart_Hold(MoveController attacker, BreakablePart breakable_part)
		{
			if (!hp.IsAlive || !status.IsGroggy || partAttackBy != null)
			{
				return false;
			}
			if (attacker == null || !attacker.HP.IsAlive || attacker.IsBackAttacking || attacker.IsPartAttacking)
			{
				return false;
			}
			partAttackBy = attacker;
			attacker.StartPart_Attack(breakable_part);
			return true;
		}

		public override void OnPart_Hit(BreakablePart breakable_part)
		{
			characterAnimation.Part_Hit(breakable_part);
		}

		/// <summary>
		/// The part broke: its items drop from the spawner, the groggy ends and the boss fights
		/// again.
		/// </summary>
		public override void OnPart_Release(BreakablePart breakable_part)
		{
			if (spawner != null)
			{
				spawner.DropBodyParts(breakable_part.part, breakable_part.transform.position);
			}
			partAttackBy = null;
			status.EndGroggy();
			Recover();
			base.OnPart_Release(breakable_part);
		}

		private void Recover()
		{
			characterAnimation.Idle();
			if (behaviorTree != null)
			{
				behaviorTree.resumeBehavior(true);
			}
		}
	}
}
