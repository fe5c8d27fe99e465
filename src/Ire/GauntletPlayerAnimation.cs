/*
 * Drives the gauntlet player's animator. It sets the item type before base setup, then binds
 * callbacks to named Mecanim states by normalized time and maps attack states to combo calls.
 * SetCommand holds evade and guard input as a reserved command instead of passing it to the base.
 * QuickEvade and QuickGuard, registered on hit, attack and skill states, consume that reservation
 * and play the step or guard state directly, while ApplyCommand routes Evade and Guard to EvadeTo
 * and GuardTo after the base handling. IsGuarding, IsEvading and GetRelax compare the current
 * layer-0 full path hash with the cached hashes below.
 */
using UnityEngine;

namespace Ire
{
	public class GauntletPlayerAnimation : PlayerAnimation
	{
		/// <summary>
		/// Full-path hashes compared against fullPathHash and passed to animator.Play, so each
		/// string must be the exact "Base Layer..." path, including sub-state machines such as
		/// Evade.
		/// </summary>
		int guardIdle_State = Animator.StringToHash("Base Layer.GuardIdle");
		int guardRun_State = Animator.StringToHash("Base Layer.GuardRun");
		int forwardStep_State = Animator.StringToHash("Base Layer.Evade.ForwardStep");
		int backStep_State = Animator.StringToHash("Base Layer.Evade.BackStep");

		/// <summary>
		/// itemType is assigned before base.Awake so it is already set during the base's Awake.
		/// </summary>
		protected override void Awake() {
			itemType = ItemType.Gauntlet;
			base.Awake();
		}

		protected override void SetMecanim() {
			// Nothing is bound without a state table or with initMecanim off; base.SetMecanim runs
			// before the gauntlet bindings below.
			if (states == null) return;
			if (!initMecanim) return;
			base.SetMecanim();

			// Entering GuardIdle calls Stop, and both guard states share UpdateGuard.
			states["Base Layer.GuardIdle"].TransitionIn(Stop);

			states["Base Layer.GuardIdle", "Base Layer.GuardRun"].Update(UpdateGuard);

			// Hit
			states["Base Layer.Back_Release"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.After(0.60f, QuickEvade)
				.After(0.80f, QuickGuard);
			// Each hit state registers QuickEvade with a smaller After value (0.50 to 0.70) than
			// QuickGuard (0.80).
			states["Base Layer.Hit.Hit1"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.60f, QuickEvade)
				.After(0.80f, QuickGuard);
			states["Base Layer.Hit.Hit2"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.50f, QuickEvade)
				.After(0.80f, QuickGuard);
			states["Base Layer.Hit.Hit3"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.70f, QuickEvade)
				.After(0.80f, QuickGuard);
			states["Base Layer.Hit.Explode"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.70f, QuickEvade)
				.After(0.80f, QuickGuard);
			// The step states register no QuickEvade or QuickGuard here, so a reservation made
			// during a step is not consumed by these states.
			states["Base Layer.Evade.ForwardStep"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.At(0.3f, StartCommand)
				.At(0.7f, EndCommand);
			states["Base Layer.Evade.BackStep"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.At(0.3f, StartCommand)
				.At(0.85f, EndCommand);
			// Attack
			states["Base Layer.Attack.Evade_Attack"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.7f, EndCommand);
			// Attacks with a StartCommand/EndCommand pair enter through OnAnimatorTransitionIn;
			// the six without one (Right_Straight, Right_FinishUppercut, Double_Impact,
			// Left_Compression, Jump_Impact, Ground_Impact) enter through ClearAll. All attacks
			// except Evade_Attack register QuickEvade and QuickGuard.
			states["Base Layer.Attack.Right_Hook"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.5f, StartCommand)
				.At(0.85f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Left_BodyBlow"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.4f, StartCommand)
				.At(0.7f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Right_Straight"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Right_InstantImpact"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.9f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Right_BackSpinBlow"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.9f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Right_FinishUppercut"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Double_Impact"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Right_Impact"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.4f, StartCommand)
				.At(0.8f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Left_Impact"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.4f, StartCommand)
				.At(0.8f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Left_Compression"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Left_ShoulderCharge"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.4f, StartCommand)
				.At(0.8f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Left_InstantImpact"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.4f, StartCommand)
				.At(0.85f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			// Jump_Impact registers QuickEvade at 0.6 rather than the 0.2 used by the other
			// attacks.
			states["Base Layer.Attack.Jump_Impact"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.6f, QuickEvade)
				.After(0.8f, QuickGuard);
			states["Base Layer.Attack.Ground_Impact"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.2f, QuickEvade)
				.After(0.8f, QuickGuard);
			// Skill
			states["Base Layer.Skill1"].TransitionIn(OnAnimatorTransitionIn)
				.After(0.65f, QuickEvade)
				.After(0.80f, QuickGuard);
			// Skills bind no Start(SetCmdDirection); Skill3 registers QuickEvade and QuickGuard
			// with the same 0.80 value, QuickEvade first.
			states["Base Layer.Skill2"].TransitionIn(OnAnimatorTransitionIn)
				.After(0.72f, QuickEvade)
				.After(0.80f, QuickGuard);
			states["Base Layer.Skill3"].TransitionIn(OnAnimatorTransitionIn)
				.After(0.80f, QuickEvade)
				.After(0.80f, QuickGuard);
		}

		/// <summary>
		/// Every state here gets exactly one StartCombo, MidCombo or EndCombo call at 0.2, with
		/// Attack1 or Attack2, and each state given EndCombo also gets ClearCombo on TransitionOut.
		/// </summary>
		protected override void SetAttackCombo() {
			states["Base Layer.Attack.Right_Hook"]
				.At(0.2f, delegate() { StartCombo(Command.Attack1); });
			states["Base Layer.Attack.Left_BodyBlow"]
				.At(0.2f, delegate() { MidCombo(Command.Attack1); });
			states["Base Layer.Attack.Right_Straight"]
				.At(0.2f, delegate() { EndCombo(Command.Attack1); })
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Right_InstantImpact"]
				.At(0.2f, delegate() { MidCombo(Command.Attack2); });
			states["Base Layer.Attack.Right_BackSpinBlow"]
				.At(0.2f, delegate() { MidCombo(Command.Attack1); });
			states["Base Layer.Attack.Right_FinishUppercut"]
				.At(0.2f, delegate() { EndCombo(Command.Attack1); })
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Jump_Impact"]
				.At(0.2f, delegate() { EndCombo(Command.Attack2); })
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Right_Impact"]
				.At(0.2f, delegate() { StartCombo(Command.Attack2); });
			states["Base Layer.Attack.Left_Impact"]
				.At(0.2f, delegate() { MidCombo(Command.Attack2); });
			states["Base Layer.Attack.Double_Impact"]
				.At(0.2f, delegate() { EndCombo(Command.Attack2); })
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Left_ShoulderCharge"]
				.At(0.2f, delegate() { MidCombo(Command.Attack1); });
			states["Base Layer.Attack.Left_InstantImpact"]
				.At(0.2f, delegate() { MidCombo(Command.Attack2); });
			states["Base Layer.Attack.Left_Compression"]
				.At(0.2f, delegate() { EndCombo(Command.Attack1); })
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Ground_Impact"]
				.At(0.2f, delegate() { EndCombo(Command.Attack2); })
				.TransitionOut(ClearCombo);
		}

		// GuardIdle, GuardRun
		void UpdateGuard() {
			// Dead owners get no guard movement. With zero velocity, speed eases toward zero by
			// Lerp with factor deltaTime*20; at 60 fps that is about 0.33, so 1.0 becomes about
			// 0.67. Once speed is 0.1 or less, Stop is called, and the run blend targets are
			// zeroed on every idle frame.
			if (!owner.HP.IsAlive) return;

			UpdateForward();

			if (velocity == Vector3.zero) {
				if (curSpeed > 0.1f) {
					curSpeed = Mathf.Lerp(curSpeed, 0, Time.deltaTime * 20);
				} else {
					Stop();
				}

				runAniTo = Vector2.zero;
				curRunAni = Vector2.zero;
			} else {
				RunTo(velocity, 0.3f, 0.3f);
			}
		}

		/// <summary>
		/// A dead owner drops any reservation. Otherwise the method does nothing while a command is
		/// active, while already evading or if the stamina check fails. With nothing reserved, it
		/// stores a new ReservedCmd and returns without playing anything. Only a reservation whose
		/// command is Evade is consumed.
		/// </summary>
		void QuickEvade() {
			if (!owner.HP.IsAlive) {
				reservedCmd = null;
				return;
			}
			if (!owner.Stamina.IsEnough(0f)) return;

			if (curCommand != Command.None) {
				return;
			}
			if (IsEvading()) {
				return;
			}

			if (reservedCmd == null) {
				reservedCmd = new ReservedCmd();

				return;
			}

			if (reservedCmd.command == Command.Evade) {
				EvadeTo(reservedCmd.direction);

				// EvadeTo in this class sets only ForwardStep or BackStep. LeftStep and RightStep
				// would share the forward-step state. The chosen state restarts on layer 0 at
				// normalized time 0.
				switch (curCommand) {
					case Command.ForwardStep:
					case Command.LeftStep:
					case Command.RightStep:
						animator.Play(forwardStep_State, 0, 0f);
						break;
					case Command.BackStep:
						animator.Play(backStep_State, 0, 0f);
						break;
				}

				reservedCmd = null;
			}
		}

		/// <summary>
		/// Follows the QuickEvade reservation pattern without a stamina check. GuardTo returns
		/// early while layer 0 is in transition, but GuardIdle is still played and the reservation
		/// cleared.
		/// </summary>
		void QuickGuard() {
			if (!owner.HP.IsAlive) {
				reservedCmd = null;
				return;
			}

			if (curCommand != Command.None) {
				return;
			}
			if (IsGuarding()) {
				return;
			}

			if (reservedCmd == null) {
				reservedCmd = new ReservedCmd();

				return;
			}

			if (reservedCmd.command == Command.Guard) {
				GuardTo(reservedCmd.direction);
				animator.Play(guardIdle_State, 0, 0f);

				reservedCmd = null;
			}
		}

		/// <summary>
		/// Dead owners skip the base handling as well. After base.ApplyCommand, Evade and Guard
		/// also set curCommand through EvadeTo or GuardTo.
		/// </summary>
		protected override void ApplyCommand (Vector3 direction, Command cmd) {
			if (!owner.HP.IsAlive) return;
			base.ApplyCommand (direction, cmd);

			switch (cmd) {
				case Command.Evade:
					EvadeTo(direction);
					break;
				case Command.Guard:
					GuardTo(direction);
					break;
			}
		}

		/// <summary>
		/// Forward, right and the request are flattened to the horizontal plane and normalized. A
		/// zero result, such as no input or a purely vertical input, gives a BackStep with zero
		/// cmdDirection. Any other direction becomes cmdDirection with ForwardStep. When flattened
		/// forward and right are perpendicular, the four bands cover every unit direction, because
		/// |forDot| ≤ 0.8 forces |rightDot| ≥ 0.6. For example, 45° to the right gives forDot ≈
		/// 0.707 and rightDot ≈ 0.707, so the last band, rightDot &gt; 0.2, sets it.
		/// </summary>
		void EvadeTo(Vector3 to) {
			if (!owner.Stamina.IsEnough(0f)) return;

			Vector3 fow = owner.CachedTransform.forward;
			fow.y = 0;
			fow.Normalize();
			Vector3 right = owner.CachedTransform.right;
			right.y = 0;
			right.Normalize();
			Vector3 to1 = to;
			to1.y = 0;
			to1.Normalize();

			if (to1 == Vector3.zero) {
				cmdDirection = to1;
				curCommand = Command.BackStep;
			} else {
				float forDot = Vector3.Dot(to1, fow);
				float rightDot = Vector3.Dot(to1, right);

				float guardValue = 0.8f;
				float noGuardValue = 1 - guardValue;

				if (forDot > guardValue) {
					cmdDirection = to1;
				} else if (forDot < -guardValue) {
					cmdDirection = to1;
				} else if (rightDot < -noGuardValue) {
					cmdDirection = to1;
				} else if (rightDot > noGuardValue) {
					cmdDirection = to1;
				}

				// default
				curCommand = Command.ForwardStep;
			}
		}

		/// <summary>
		/// The direction is not used here. A request made while layer 0 is blending leaves
		/// curCommand unchanged.
		/// </summary>
		void GuardTo(Vector3 dir) {
			bool inTransition = animator.IsInTransition(0);
			if (inTransition) return;

			curCommand = Command.Guard;
		}

		/// <summary>
		/// Both guard states report a fixed 0.3; every other state uses the base value.
		/// </summary>
		public override float GetRelax() {
			AnimatorStateInfo curState = animator.GetCurrentAnimatorStateInfo(0);

			if (curState.fullPathHash == guardIdle_State
			|| curState.fullPathHash == guardRun_State) {
				return 0.3f;
			}

			return base.GetRelax();
		}

		/// <summary>
		/// True in either guard state, or in defense0_State while curCommand is Guard. This method
		/// never falls back to the base.
		/// </summary>
		public override bool IsGuarding() {
			AnimatorStateInfo curState = animator.GetCurrentAnimatorStateInfo(0);

			if (curState.fullPathHash == guardIdle_State
			|| curState.fullPathHash == guardRun_State) {
				return true;
			}
			if (curState.fullPathHash == defense0_State && curCommand == Command.Guard) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Both step states count as evading here; any other state is decided by the base.
		/// </summary>
		public override bool IsEvading() {
			AnimatorStateInfo curState = animator.GetCurrentAnimatorStateInfo(0);

			if (curState.fullPathHash == forwardStep_State
			|| curState.fullPathHash == backStep_State) {
				return true;
			}

			return base.IsEvading();
		}

		/// <summary>
		/// Evade is always reserved, and Guard is reserved only when not already guarding. Both
		/// return without reaching base.SetCommand, and Guard stores vel for UpdateGuard to move
		/// with. None or Run first end an active Guard through ClearCommand, then go to the base
		/// like every other command.
		/// </summary>
		public override void SetCommand(Vector3 vel, Command cmd) {
			switch (cmd) {
				case Command.None:
				case Command.Run: {
					if (curCommand == Command.Guard) {
						ClearCommand();
					}
				} break;
				case Command.Evade: {
					ReserveCommand(vel, cmd);
				} return;
				case Command.Guard: {
					velocity = vel;

					if (curCommand != Command.Guard) {
						ReserveCommand(vel, cmd);
					}
				} return;
			}

			base.SetCommand (vel, cmd);
		}
	}
}
