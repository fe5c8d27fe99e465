/*
 * Drives a Tachi player's Mecanim animator by hanging callbacks on the inherited states table,
 * tagging attack states with combo steps, and turning evade and guard input into step or guard
 * animations. SetCommand hands evade and guard requests to ReserveCommand and returns before
 * base.SetCommand. The QuickEvade and QuickGuard callbacks registered on many states later act on
 * reservedCmd once that state has played far enough. EvadeTo picks one of four step commands from
 * the input direction relative to the owner's facing. The Is* queries read the layer-0 state's
 * fullPathHash, so each hash string must be the full state path.
 */
using UnityEngine;

namespace Ire
{
public class TachiPlayerAnimation : PlayerAnimation {
	int guardIdle_State = Animator.StringToHash("Base Layer.GuardIdle");
	int guardRun_State = Animator.StringToHash("Base Layer.GuardRun");
	int forwardStep_State = Animator.StringToHash("Base Layer.Evade.ForwardStep");
	int backStep_State = Animator.StringToHash("Base Layer.Evade.BackStep");
	int leftStep_State = Animator.StringToHash("Base Layer.Evade.LeftStep");
	int rightStep_State = Animator.StringToHash("Base Layer.Evade.RightStep");

	protected int parry_State = Animator.StringToHash("Base Layer.Parry");

	/// <summary>
	/// itemType is assigned before base.Awake runs, so base setup that reads it already sees Tachi.
	/// </summary>
	protected override void Awake() {
		itemType = ItemType.Tachi;
		base.Awake();
	}

	/// <summary>
	/// Registers nothing until the states table exists and initMecanim is set; base registrations
	/// run first, then the Tachi states below.
	/// </summary>
	protected override void SetMecanim() {
		if (states == null) {
			return;
		}
		if (!initMecanim) {
			return;
		}

		base.SetMecanim();

		states["Base Layer.GuardIdle"].TransitionIn(()=>{
			Stop();
		});

		// While guarding, UpdateGuard runs every frame to move the owner or bring it to a stop.
		states["Base Layer.GuardIdle", "Base Layer.GuardRun"].Update(()=>{
			UpdateGuard();
		});

		// In most chains the QuickEvade threshold is no later than the QuickGuard one, so a
		// reserved evade can cut a state off no later than a reserved guard can.
		states["Base Layer.Back_Release"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			OnAnimatorTransitionIn();
		}).After(0.6f, ()=>{
			QuickEvade();
		});
		
		// All four steps share one chain; QuickEvade after 0.7 lets a reserved evade start another
		// step, so dodges can be chained.
		states["Base Layer.Evade.ForwardStep", "Base Layer.Evade.BackStep", "Base Layer.Evade.LeftStep", "Base Layer.Evade.RightStep"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).At(0.2f, ()=>{
			StartCommand();
		}).At(0.7f, ()=>{
			EndCommand();
		}).After(0.7f, ()=>{
			QuickEvade();
		}).After(0.8f, ()=>{
			QuickGuard();
		}).Update(()=>{
			UpdateEvadeForward();
		});

		// Hit and Explode states use ClearAll on entry instead of OnAnimatorTransitionIn and open
		// no StartCommand/EndCommand window.
		states["Base Layer.Hit.Hit1"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).After(0.6f, ()=>{
			QuickEvade();
		}).After(0.8f, ()=>{
			QuickGuard();
		});

		states["Base Layer.Hit.Hit2"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).After(0.7f, ()=>{
			QuickEvade();
		}).After(0.8f, ()=>{
			QuickGuard();
		});

		states["Base Layer.Hit.Hit3"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).After(0.7f, ()=>{
			QuickEvade();
		}).After(0.8f, ()=>{
			QuickGuard();
		});

		states["Base Layer.Hit.Explode"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).After(0.7f, ()=>{
			QuickEvade();
		}).After(0.8f, ()=>{
			QuickGuard();
		});

		states["Base Layer.Attack.Evade_Attack"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			OnAnimatorTransitionIn();
		}).At(0.2f, ()=>{
			StartCommand();
		}).At(0.7f, ()=>{
			EndCommand();
		}).After(0.6f, ()=>{
			QuickEvade();
		}).After(0.75f, ()=>{
			QuickGuard();
		});

		states["Base Layer.Attack.Attack_01"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			OnAnimatorTransitionIn();
		}).At(0.15f, ()=>{
			StartCommand();
		}).At(0.5f, ()=>{
			EndCommand();
		}).After(0.2f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		states["Base Layer.Attack.Attack_01_1"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			OnAnimatorTransitionIn();
		}).At(0.15f, ()=>{
			StartCommand();
		}).At(0.5f, ()=>{
			EndCommand();
		}).After(0.2f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		// Finisher states get ClearAll on entry and only cancel windows, with no
		// StartCommand/EndCommand pair.
		states["Base Layer.Attack.Attack_01_1_1"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).After(0.15f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		states["Base Layer.Attack.Attack_01_1_2"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).After(0.15f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		states["Base Layer.Attack.Attack_01_2"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			OnAnimatorTransitionIn();
		}).At(0.15f, ()=>{
			StartCommand();
		}).At(0.5f, ()=>{
			EndCommand();
		}).After(0.2f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		states["Base Layer.Attack.Attack_01_2_1"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			OnAnimatorTransitionIn();
		}).At(0.1f, ()=>{
			StartCommand();
		}).At(0.5f, ()=>{
			EndCommand();
		}).After(0.2f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		states["Base Layer.Attack.Attack_01_2_1-1"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).After(0.15f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		
		states["Base Layer.Attack.Attack_02"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			OnAnimatorTransitionIn();
		}).At(0.15f, ()=>{
			StartCommand();
		}).At(0.5f, ()=>{
			EndCommand();
		}).After(0.2f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		states["Base Layer.Attack.Attack_02_1"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			OnAnimatorTransitionIn();
		}).At(0.1f, ()=>{
			StartCommand();
		}).At(0.5f, ()=>{
			EndCommand();
		}).After(0.2f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		states["Base Layer.Attack.Attack_02_1_1"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).After(0.15f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});

		states["Base Layer.Attack.Attack_02_2"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			OnAnimatorTransitionIn();
		}).At(0.15f, ()=>{
			StartCommand();
		}).At(0.5f, ()=>{
			EndCommand();
		}).After(0.2f, ()=>{
			QuickEvade();
		}).After(0.6f, ()=>{
			QuickGuard();
		});
		states["Base Layer.Attack.Attack_02_2_1"].Start(()=>{
			SetCmdDirection();
		})
		.TransitionIn(()=>{
			ClearAll();
		}).After(0.5f, ()=>{
			QuickEvade();
		}).After(0.7f, ()=>{
			QuickGuard();
		});
		
		// Evade and guard share the 0.42 threshold here, so whichever command is reserved can take
		// effect.
		states["Base Layer.Parry"].TransitionIn(()=>{
			ClearAll();
		}).After(0.42f, ()=>{
			QuickEvade();
		}).After(0.42f, ()=>{
			QuickGuard();
		});

		// Only cancel windows are registered for Parry_Attack, with no Start or TransitionIn
		// callback.
		states["Base Layer.Parry_Attack"].After(0.6f, ()=>{
			QuickEvade();
		}).After(0.7f, ()=>{
			QuickGuard();
		});
	}

	/// <summary>
	/// At 0.2 of each attack state the state's command is recorded as a start, middle or end step;
	/// each state that calls EndCombo also calls ClearCombo when it is left.
	/// </summary>
	protected override void SetAttackCombo() {
		states["Base Layer.Attack.Attack_01"].At(0.2f, ()=>{
			StartCombo(Command.Attack1);
		});
		states["Base Layer.Attack.Attack_01_1"].At(0.2f, ()=>{
			MidCombo(Command.Attack1);
		});
		states["Base Layer.Attack.Attack_01_1_1"].At(0.2f, ()=>{
			EndCombo(Command.Attack1);
		}).TransitionOut(()=>{
			ClearCombo();
		});
		states["Base Layer.Attack.Attack_01_1_2"].At(0.2f, ()=>{
			EndCombo(Command.Attack2);
		}).TransitionOut(()=>{
			ClearCombo();
		});
		states["Base Layer.Attack.Attack_01_2"].At(0.2f, ()=>{
			MidCombo(Command.Attack2);
		});
		states["Base Layer.Attack.Attack_01_2_1"].At(0.2f, ()=>{
			MidCombo(Command.Attack1);
		});
		states["Base Layer.Attack.Attack_01_2_1-1"].At(0.2f, ()=>{
			EndCombo(Command.Attack2);
		}).TransitionOut(()=>{
			ClearCombo();
		});
		states["Base Layer.Attack.Attack_02"].At(0.2f, ()=>{
			StartCombo(Command.Attack2);
		});
		states["Base Layer.Attack.Attack_02_1"].At(0.2f, ()=>{
			MidCombo(Command.Attack1);
		});
		states["Base Layer.Attack.Attack_02_1_1"].At(0.2f, ()=>{
			EndCombo(Command.Attack1);
		}).TransitionOut(()=>{
			ClearCombo();
		});
		states["Base Layer.Attack.Attack_02_2"].At(0.2f, ()=>{
			MidCombo(Command.Attack2);
		});
		states["Base Layer.Attack.Attack_02_2_1"].At(0.2f, ()=>{
			EndCombo(Command.Attack2);
		}).TransitionOut(()=>{
			ClearCombo();
		});
	}

	/// <summary>
	/// Does nothing unless the owner is alive, neutral, not already in a parry state and has
	/// stamina for a cost of 0; even then only a full Rage bar sets the charge count to 1 and
	/// restarts Parry from time 0.
	/// </summary>
	protected override void StartSkill() {
		if (!owner.HP.IsAlive) {
			return;
		}
		if (!IsNeutral()) {
			return;
		}
		if (IsSkilling()) {
			return;
		}
		if (!owner.Stamina.IsEnough(0)) {
			return;
		}
		if (owner.Rage.IsFull()) {
			SetChargeCount(1);
			animator.Play(parry_State, 0, 0);
		}
	}

	/// <summary>
	/// With no input velocity, speed eases toward 0 with factor deltaTime*20 until it is at most
	/// 0.1, then Stop is called. At 60 fps the factor is about 0.33, so 1 goes to 0.67, 0.44, 0.30,
	/// 0.20, 0.13, 0.09 and stops on the sixth frame.
	/// </summary>
	void UpdateGuard() {
		if (!owner.HP.IsAlive) {
			return;
		}

		UpdateForward();

		if (velocity == Vector3.zero) {
			if (curSpeed > 0.1f) {
				curSpeed = Mathf.Lerp(curSpeed, 0, Time.deltaTime * 20f);
			} else {
				Stop();
			}
			// Zeroing both run blend vectors keeps the run animation from continuing to drift
			// while idle.
			runAniTo = Vector2.zero;
			curRunAni = Vector2.zero;
		} else {
			RunTo(velocity, 0.3f, 0.3f);
		}
	}

	/// <summary>
	/// A dead owner loses its reservation. Nothing happens while another command is active or a
	/// step is playing.
	/// </summary>
	void QuickEvade() {
		if (!owner.HP.IsAlive) {
			reservedCmd = null;
			return;
		}

		if (!owner.Stamina.IsEnough(0)) {
			return;
		}

		if (curCommand != Command.None) {
			return;
		}

		if (base.IsEvading()) {
			return;
		}

		// With no reservation it stores a new ReservedCmd and returns; only a reservation whose
		// command is Evade is acted on.
		if (reservedCmd == null) {
			reservedCmd = new ReservedCmd();
		} else if (reservedCmd.command == Command.Evade) {
			EvadeTo(reservedCmd.direction);
			// The step state is restarted from time 0 for whichever step EndCommand chose; if
			// curCommand matches none of the cases, no state plays but the reservation is still
			// cleared.
			switch (curCommand) {
			case Command.ForwardStep:
				animator.Play(forwardStep_State, 0, 0);
				break;
			case Command.BackStep:
				animator.Play(backStep_State, 0, 0);
				break;
			case Command.LeftStep:
				animator.Play(leftStep_State, 0, 0);
				break;
			case Command.RightStep:
				animator.Play(rightStep_State, 0, 0);
				break;
			}
			reservedCmd = null;
		}
	}

	/// <summary>
	/// Works like QuickEvade but with no stamina check, and it returns early while IsGuarding is
	/// true.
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
		} else if (reservedCmd.command == Command.Guard) {
			GuardTo(reservedCmd.direction);
			animator.Play(guardIdle_State, 0, 0);
			reservedCmd = null;
		}
	}

	/// <summary>
	/// The base handles the command first, then Evade and Guard are turned into a step or guard.
	/// </summary>
	protected override void ApplyCommand(Vector3 direction, Command cmd) {
		if (!owner.HP.IsAlive) {
			return;
		}
		base.ApplyCommand(direction, cmd);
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
	/// Facing axes and input are flattened onto the ground plane before comparing. Zero input gives
	/// BackStep. A 45-degree front-right input has dotFront 0.707, not above 0.8, and dotRight
	/// 0.707, above 0.2, so it gives RightStep. cmdDirection is zeroed for every step.
	/// </summary>
	void EvadeTo(Vector3 to) {
		if (!owner.Stamina.IsEnough(0)) {
			return;
		}

		Vector3 front = owner.CachedTransform.forward;
		front.y = 0;
		front.Normalize();

		Vector3 right = owner.CachedTransform.right;
		right.y = 0;
		right.Normalize();

		Vector3 inputDir = to;
		inputDir.y = 0;
		inputDir.Normalize();

		if (inputDir == Vector3.zero) {
			cmdDirection = Vector3.zero;
			curCommand = Command.BackStep;
		} else {
			float dotFront = Vector3.Dot(inputDir, front);
			float dotRight = Vector3.Dot(inputDir, right);

			float thresh =  0.8f;
			float threshSubtle =  1f - thresh;
			
			if (dotFront > thresh) {
				cmdDirection = Vector3.zero;
				curCommand = Command.ForwardStep;
			} else if (dotFront < -thresh) {
				cmdDirection = Vector3.zero;
				curCommand = Command.BackStep;
			} else if (dotRight < -threshSubtle) {
				cmdDirection = Vector3.zero; 
				curCommand = Command.LeftStep;
			} else if (dotRight > threshSubtle) {
				cmdDirection = Vector3.zero;
				curCommand = Command.RightStep;
			}
		}
	}

	/// <summary>
	/// The direction is ignored; the guard is refused while layer 0 is mid-transition, and
	/// curCommand stays unchanged.
	/// </summary>
	void GuardTo(Vector3 dir) {
		bool isTransition = animator.IsInTransition(0);
		if (isTransition) {
			return;
		}
		curCommand = Command.Guard;
	}

	/// <summary>
	/// Guard idle and guard run report a fixed 0.3; every other state defers to the base.
	/// </summary>
	public override float GetRelax() {
		AnimatorStateInfo curState = animator.GetCurrentAnimatorStateInfo(0);
		if (curState.fullPathHash == guardIdle_State ||
			curState.fullPathHash == guardRun_State) {
			return 0.3f;
		}
		return base.GetRelax();
	}

	/// <summary>
	/// defense0_State counts as guarding only while curCommand is still Guard.
	/// </summary>
	public override bool IsGuarding() {
		AnimatorStateInfo curState = animator.GetCurrentAnimatorStateInfo(0);
		if (curState.fullPathHash == guardIdle_State ||
			curState.fullPathHash == guardRun_State) {
			return true;
		} else if (curState.fullPathHash == defense0_State &&
		           curCommand == Command.Guard) {
			return true;
		}
		return false;
	}

	public override bool IsEvading() {
		AnimatorStateInfo curState = animator.GetCurrentAnimatorStateInfo(0);
		if (curState.fullPathHash == forwardStep_State ||
			curState.fullPathHash == backStep_State ||
			curState.fullPathHash == leftStep_State ||
			curState.fullPathHash == rightStep_State) {
			return true;
		}
		return base.IsEvading();
	}

	/// <summary>
	/// Only the two parry states count, and never for a dead owner.
	/// </summary>
	protected override bool IsSkilling() {
		if (!owner.HP.IsAlive) {
			return false;
		}

		AnimatorStateInfo curState = animator.GetCurrentAnimatorStateInfo(0);
		if (curState.fullPathHash == parryAttack_State ||
			curState.fullPathHash == parry_State) {
			return true;
		}
		return false;
	}

	public override void SetCommand (Vector3 vel, Command cmd)
	{
		// None or Run drops an active guard through ClearCommand, then still reaches
		// base.SetCommand.
		switch (cmd) {
		case Command.None:
		case Command.Run:
			if (curCommand == Command.Guard) {
				ClearCommand();
				break;
			}
			break;
		case Command.Evade:
			// Evade is only reserved, and base.SetCommand is skipped.
			ReserveCommand(vel, cmd);
			return;
		case Command.Guard:
			// velocity is stored for UpdateGuard to move with. A new reservation is made only when
			// not already guarding.
			velocity = vel;
			if (curCommand != Command.Guard) {
				ReserveCommand(vel, cmd);
			}
			return;
		}
		base.SetCommand (vel, cmd);
	}
}
}
