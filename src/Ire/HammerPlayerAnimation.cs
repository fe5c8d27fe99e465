/*
 * Drives the hammer player's animator. It registers state callbacks by normalized time, assigns
 * combo calls to two attack chains, and reserves evade and guard input for later consumption by
 * QuickEvade and QuickGuard. SetCommand reserves Evade and Guard instead of passing them on. The
 * quick callbacks then play the step or guard state once their registered time is reached and no
 * command is active. State queries compare the current layer-0 full path hash with the cached
 * hashes.
 */
using UnityEngine;

namespace Ire
{
	public class HammerPlayerAnimation : PlayerAnimation
	{
		/// <summary>
		/// These must be exact "Base Layer..." full paths, because they are compared with
		/// fullPathHash and used in animator.Play.
		/// </summary>
		int guardIdle_State = Animator.StringToHash("Base Layer.GuardIdle");
		int guardRun_State = Animator.StringToHash("Base Layer.GuardRun");
		int forwardStep_State = Animator.StringToHash("Base Layer.Evade.ForwardStep");
		int backStep_State = Animator.StringToHash("Base Layer.Evade.BackStep");

		/// <summary>
		/// itemType must be set before base.Awake runs.
		/// </summary>
		protected override void Awake() {
			itemType = ItemType.Hammer;
			base.Awake();
		}

		protected override void SetMecanim() {
			// Bindings are skipped without a state table or when initMecanim is false; base
			// bindings come first.
			if (states == null) return;
			if (!initMecanim) return;
			base.SetMecanim();

			states["Base Layer.GuardIdle"].TransitionIn(Stop);

			states["Base Layer.GuardIdle", "Base Layer.GuardRun"].Update(UpdateGuard);

			// Hit
			states["Base Layer.Back_Release"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.After(0.60f, QuickEvade)
				.After(0.80f, QuickGuard);
			states["Base Layer.Hit.Hit1"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.60f, QuickEvade)
				.After(0.80f, QuickGuard);
			// Hit2, Hit3 and Explode register QuickEvade and QuickGuard at the same 0.80,
			// QuickEvade first, while Hit1 registers evade earlier at 0.60.
			states["Base Layer.Hit.Hit2"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.80f, QuickEvade)
				.After(0.80f, QuickGuard);
			states["Base Layer.Hit.Hit3"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.80f, QuickEvade)
				.After(0.80f, QuickGuard);
			states["Base Layer.Hit.Explode"].Start(SetCmdDirection).TransitionIn(ClearAll)
				.After(0.80f, QuickEvade)
				.After(0.80f, QuickGuard);
			// Unlike the hit states, the hammer steps enter through OnAnimatorTransitionIn rather
			// than ClearAll, and they register no quick callbacks.
			states["Base Layer.Evade.ForwardStep"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.8f, EndCommand);
			states["Base Layer.Evade.BackStep"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.85f, EndCommand);
			// Attack
			states["Base Layer.Attack.Evade_Attack"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.48f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			// Every hammer attack pairs StartCommand at 0.3 with EndCommand at 0.48 to 0.6, and
			// registers QuickEvade at 0.2 and QuickGuard at 0.5. Attack02_3 is the exception, with
			// 0.4 and 0.7.
			states["Base Layer.Attack.Attack01_1"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.57f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			states["Base Layer.Attack.Attack01_2"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.57f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			states["Base Layer.Attack.Attack01_3"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.57f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			states["Base Layer.Attack.Attack01_2_1"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.57f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			states["Base Layer.Attack.Attack01_3_1"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.57f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			states["Base Layer.Attack.Attack02_1"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.6f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			states["Base Layer.Attack.Attack02_2"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.6f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			states["Base Layer.Attack.Attack02_3"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.6f, EndCommand)
				.After(0.4f, QuickEvade)
				.After(0.7f, QuickGuard);
			states["Base Layer.Attack.Attack02_2_1"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.6f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			states["Base Layer.Attack.Attack02_3_1"].Start(SetCmdDirection).TransitionIn(OnAnimatorTransitionIn)
				.At(0.3f, StartCommand)
				.At(0.6f, EndCommand)
				.After(0.2f, QuickEvade)
				.After(0.5f, QuickGuard);
			// Skill
			states["Base Layer.Skill1"].TransitionIn(OnAnimatorTransitionIn)
				.After(0.45f, QuickEvade)
				.After(0.80f, QuickGuard);
			states["Base Layer.Skill2"].TransitionIn(OnAnimatorTransitionIn)
				.After(0.55f, QuickEvade)
				.After(0.80f, QuickGuard);
			states["Base Layer.Skill3"].TransitionIn(OnAnimatorTransitionIn)
				.After(0.65f, QuickEvade)
				.After(0.80f, QuickGuard);
		}

		/// <summary>
		/// No state here gets MidCombo. The three _1 states of each chain call StartCombo, and each
		/// EndCombo state also clears the combo on TransitionOut. Attack01_3 ends with Attack2 and
		/// Attack02_3 ends with Attack1, the reverse of their own chains.
		/// </summary>
		protected override void SetAttackCombo() {
			states["Base Layer.Attack.Attack01_1"]
				.At(0.2f, delegate() { StartCombo(Command.Attack1); });
			states["Base Layer.Attack.Attack01_2_1"]
				.At(0.2f, delegate() { StartCombo(Command.Attack1); });
			states["Base Layer.Attack.Attack01_3_1"]
				.At(0.2f, delegate() { StartCombo(Command.Attack1); });
			states["Base Layer.Attack.Attack01_3"]
				.At(0.2f, delegate() { EndCombo(Command.Attack2); })
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Attack01_2"]
				.At(0.2f, delegate() { EndCombo(Command.Attack1); })
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Attack02_1"]
				.At(0.2f, delegate() { StartCombo(Command.Attack2); });
			states["Base Layer.Attack.Attack02_2_1"]
				.At(0.2f, delegate() { StartCombo(Command.Attack2); });
			states["Base Layer.Attack.Attack02_3_1"]
				.At(0.2f, delegate() { StartCombo(Command.Attack2); });
			states["Base Layer.Attack.Attack02_2"]
				.At(0.2f, delegate() { EndCombo(Command.Attack2); })
				.TransitionOut(ClearCombo);
			states["Base Layer.Attack.Attack02_3"]
				.At(0.2f, delegate() { EndCombo(Command.Attack1); })
				.TransitionOut(ClearCombo);
		}

		// GuardIdle, GuardRun
		void UpdateGuard() {
			// At 60 fps the Lerp factor deltaTime*20 is about 0.33, so speed drops roughly a third
			// per frame until it reaches 0.1 or less, when Stop is called.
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
		/// A dead owner clears the reservation. An active command, a running evade or a failed
		/// stamina check leaves it in place. An empty reservation is first replaced with a new
		/// ReservedCmd and the call returns.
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

			// After EvadeTo sets ForwardStep or BackStep, the matching step restarts on layer 0 at
			// time 0 and the reservation is dropped.
			if (reservedCmd.command == Command.Evade) {
				EvadeTo(reservedCmd.direction);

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
		/// Only a reserved Guard is consumed. GuardIdle is played and the reservation cleared even
		/// if GuardTo returned early because layer 0 was mid-transition.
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
		/// Dead owners skip everything, including the base. Evade and Guard get their extra state
		/// changes after the base call.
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
		/// The inputs are flattened and normalized. A zero flattened direction becomes a BackStep
		/// with zero cmdDirection. Every other direction is stored as cmdDirection and gives
		/// ForwardStep.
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

				// Each of the four bands stores the same to1. For example, straight ahead gives
				// forDot 1 > 0.8, and 30° left gives forDot ≈ 0.87, which also falls in the first
				// band.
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
		/// Guard is set only when layer 0 is not in a transition.
		/// </summary>
		void GuardTo(Vector3 dir) {
			bool inTransition = animator.IsInTransition(0);
			if (inTransition) return;

			curCommand = Command.Guard;
		}

		public override float GetRelax() {
			AnimatorStateInfo curState = animator.GetCurrentAnimatorStateInfo(0);

			if (curState.fullPathHash == guardIdle_State
			|| curState.fullPathHash == guardRun_State) {
				return 0.3f;
			}

			return base.GetRelax();
		}

		/// <summary>
		/// True in the guard states, or in defense0_State while curCommand is Guard. Any other
		/// state returns false without consulting the base.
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
		/// The step states count as evading; any other state is decided by the base.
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
		/// Evade and Guard never reach base.SetCommand. Guard stores vel for UpdateGuard and
		/// reserves only when not already guarding. None and Run end an active Guard before the
		/// base call.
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
