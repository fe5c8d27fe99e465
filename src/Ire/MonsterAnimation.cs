using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Animation of an AI-driven character (monsters, and comrades through ComradeAnimation). A
	/// command from the AI sets the Command parameter and the move speed; the rest of an attack chain
	/// queued on the AIController is fed one command at a time by ApplyAICommand, which attack states
	/// call through At(...). A -1 in the queue ends the chain.
	/// </summary>
	public class MonsterAnimation : CharacterAnimation
	{
		protected int skill1_State = Animator.StringToHash("Base Layer.Skill1");
		protected int skill2_State = Animator.StringToHash("Base Layer.Skill2");
		protected int skill3_State = Animator.StringToHash("Base Layer.Skill3");
		protected int charge_State = Animator.StringToHash("Base Layer.Charge");
		protected int wakeUp_State = Animator.StringToHash("Base Layer.WakeUp");
		protected int groggy_State = Animator.StringToHash("Base Layer.Groggy");

		public MonsterAnimation()
		{
		}

		/// <summary>The speed follows the length of the move vector (MoveTo passes forward times its command speed).</summary>
		public override void SetCommand(Vector3 vel, Command cmd)
		{
			if (owner == null || !owner.HP.IsAlive)
			{
				return;
			}

			curCommand = cmd;
			curSpeed = vel.magnitude;
		}

		protected override void Stop()
		{
			base.Stop();

			curSpeed = 0f;
		}

		/// <summary>An attack state takes its command, so the animator does not play it again, and half-way feeds the next queued one.</summary>
		protected override void SetTransitionEvents()
		{
			states["Base Layer.Attack1", "Base Layer.Attack2"].TransitionIn(ClearCommand).At(0.5f, ApplyAICommand);
			// Entered once the groggy status is set, so the breakable parts can show.
			states["Base Layer.Groggy"].TransitionIn(ShowAllBreakablePart);
		}

		/// <summary>A groggy monster (a boss) stands dazed in Groggy.</summary>
		public override void Groggy()
		{
			if (!owner.HP.IsAlive)
			{
				return;
			}

			ClearAll();
			animator.Play(groggy_State, 0);
		}

		/// <summary>A blow on a held part: the hardest flinch, from its start.</summary>
		public override void Part_Hit(BreakablePart breakable_part)
		{
			animator.Play(hit3_State, 0, 0f);
		}

		private void ShowAllBreakablePart()
		{
			if (owner.Status != null)
			{
				owner.Status.ShowAllBreakablePart();
			}
		}

		protected override void ApplyAICommand()
		{
			if (aiController == null)
			{
				aiController = owner as AIController;
			}

			if (aiController == null || aiController.commandQueue.Count == 0)
			{
				return;
			}

			int next = aiController.commandQueue.Dequeue();
			if (next < 0)
			{
				return;
			}

			aiController.SetCommand(Vector3.zero, (Command)next, false);
		}

		public override void Encounter()
		{
			if (!owner.HP.IsAlive)
			{
				return;
			}

			ClearAll();
			animator.Play(encounter_State, 0);
		}

		public override void WakeUp()
		{
			if (!owner.HP.IsAlive)
			{
				return;
			}

			animator.Play(wakeUp_State, 0);
		}

		/// <summary>
		/// A back attack plays Back_Hit and an explosion Explode; otherwise the hit step picks Hit1 to
		/// Hit3 (0 or less: no reaction) unless the same or a stronger hit is playing. Explosions and
		/// steps of 2 or more turn the character to the hit direction.
		/// </summary>
		public override void Hit(Affect_Damage affect, int hit_step, bool back_attack)
		{
			if (!owner.HP.IsAlive)
			{
				return;
			}

			int state;
			Vector3 direction = affect.GetHitDirection();
			if (back_attack)
			{
				state = backHit_State;
			}
			else if (affect.GetAffectType() == AffectType.Explosion)
			{
				state = explode_State;
			}
			else
			{
				if (hit_step <= 0)
				{
					return;
				}

				state = hit_step == 1 ? hit1_State : (hit_step == 2 ? hit2_State : hit3_State);
				if (IsHitting(state))
				{
					return;
				}
			}

			if (!back_attack && state != hit1_State && direction != Vector3.zero)
			{
				owner.CachedTransform.forward = direction;
			}

			animator.Play(state, 0);
		}
	}
}
