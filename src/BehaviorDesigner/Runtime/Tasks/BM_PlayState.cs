/*
 * Plays an animator state, uses a potion, or plays an evade when there is ground at its
 * destination. It then runs until, after 500 ms, the animator has left the Base Layer state, and
 * meanwhile it can dash forward and turn toward the target. OnAwake builds the dash-ready,
 * gaze-delay and gaze-limit timers, OnStart stops the AI, resets them and searches for a target,
 * and Update advances them each tick. motionTimer also marks whether the state was started, which
 * OnEnd uses to undo the customAngleTarget turn only when it was applied.
 */
using System;
using UnityEngine;
using Ire;

namespace BehaviorDesigner.Runtime.Tasks {

	[HelpURLAttribute("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=22")]
	[TaskIconAttribute("{SkinColor}InverterIcon.png")]
	[Serializable]
	public class BM_PlayState : BM_ActionBase {
		public string ani_state = string.Empty;
		public bool isGazeTarget = false;
		public float gazeSpeed = 80f;
		public bool isDashToTarget = false;
		public float dashReadyMS = 0;
		public float dashMS = 0;
		public float dashSpeed = 5f;
		public int customAngleTarget = 0;
		public bool ExitWhenEnemyFound = false;
		public int GazeFoolTimeMS = 0;
		public int GazeDuringMS = 0;

		private BehaviorTimer motionTimer;
		private BehaviorTimer dashReadyTimer;
		private BehaviorTimer maxGazeDuring;
		private BehaviorTimer gazeFoolTimeTimer;

		public BM_PlayState():base() {
		}

		public override void OnAwake() {
			base.OnAwake();

			dashReadyTimer = new BehaviorTimer(dashReadyMS);
			// A GazeDuringMS of 0 or less becomes int.MaxValue ms, which in practice sets no limit
			// on gazing.
			maxGazeDuring = new BehaviorTimer(GazeDuringMS>0?GazeDuringMS:int.MaxValue);
			gazeFoolTimeTimer = new BehaviorTimer(GazeFoolTimeMS);
		}
		
		public override void OnStart() {
			aiController.Stop();
			motionTimer = null;
			dashReadyTimer.Reset();
			maxGazeDuring.Reset();
			gazeFoolTimeTimer.Reset();

			behaviorTree.SearchTargetController();
            // Caps gazeSpeed at 200 by overwriting the field itself, so the cap persists across
            // runs.
            gazeSpeed = gazeSpeed > 200 ? 200 : gazeSpeed;

			base.OnStart();	
		}

		protected override TaskStatus Update() {

			// A paused tree ends the task as Success.
			if (behaviorTree.IsPaused) {
				return TaskStatus.Success;
			}

			bool over = false;
			if (motionTimer != null) {
				over = motionTimer.Update(deltaTime);
			}

			bool dashOver = dashReadyTimer.Update(deltaTime);
			bool gazeFoolOver = gazeFoolTimeTimer.Update(deltaTime);
			bool maxGazeKill = false;

			// The gaze-limit timer starts counting only after the gaze-delay timer expires. With
			// 300 and 1000 ms, turning happens roughly from 300 ms to 1300 ms after the start.
			if (gazeFoolOver) {
				maxGazeKill = maxGazeDuring.Update(deltaTime);
			}

			if (aiController.TargetController != null && ExitWhenEnemyFound) {
				return TaskStatus.Success;
			}

			if (motionTimer == null) {

				if (customAngleTarget != 0) {
					// A one-time turn by customAngleTarget degrees on the first tick, which OnEnd
					// reverses.
					aiController.CachedTransform.Rotate(0, customAngleTarget, 0);
				}
				motionTimer = new BehaviorTimer(500f);
				// Substring checks on ani_state: "UsePortion" is tested before "Evade", and any
				// other name plays as a Base Layer state.
				if (ani_state.IndexOf("UsePortion") >= 0) {
					aiController.CharacterAnimation.UsePortion();
				} else if (ani_state.IndexOf("Evade") >= 0) {
                    if (aiController.enableFlee) {

                        UnityEngine.Vector3 startPos = aiController.CachedTransform.position;
                        // The direction comes from the lowercased name, checked in order forward,
                        // back, left, right. "Evade_Back" tests a point 5 units behind; with none
                        // of these words, the current position is tested.
                        string animState = ani_state.ToLower();
                        if (animState.Contains("forward")) {
                            startPos += aiController.CachedTransform.forward * 5;
                        }
                        else if (animState.Contains("back")) {
                            startPos -= aiController.CachedTransform.forward * 5;
                        }
                        else if (animState.Contains("left")) {
                            startPos -= aiController.CachedTransform.right * 5;
                        }
                        else if (animState.Contains("right")) {
                            startPos += aiController.CachedTransform.right * 5;
                        }
                        if (Util.IsOnGround(startPos)) {
                            // An evade plays ani_state without the "Base Layer." prefix.
                            animator.Play(UnityEngine.Animator.StringToHash(ani_state), 0);
                        }
                    }
				} else {
                    if (animator != null) {
                        animator.Play(UnityEngine.Animator.StringToHash("Base Layer." + ani_state), 0);
                    }
				}

			}
			else {
                if (over && animator != null) {

                    // After 500 ms the task succeeds once layer 0 is in a different state from
                    // "Base Layer." plus ani_state; this same hash is also used for potion and
                    // evade runs.
                    int currentHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                    if (currentHash != UnityEngine.Animator.StringToHash("Base Layer." + ani_state)) {
                        return TaskStatus.Success;
                    }
                }
			}

			if (isDashToTarget) {
				// The dash runs at dashSpeed after dashReadyMS have passed, while OverTime stays
				// at or under dashMS, and not during an evade. Outside that window, Move gets a
				// zero vector.
				if (dashOver && dashReadyTimer.OverTime() <= dashMS) {
					if (!aiController.CharacterAnimation.IsEvading()) {
                        aiController.Move(aiController.CachedTransform.forward.normalized * dashSpeed);
					}
				}
				else {
					aiController.Move(Vector3.zero);
				}
			}

			if (isGazeTarget && aiController.TargetController != null && !maxGazeKill && gazeFoolOver) {
                
					float targetAngle = GetTargetAngle();

					// A 10 degree dead zone stops jitter. With gazeSpeed 80 and deltaTime 0.02,
					// the AI turns 1.6 degrees per tick.
					if (targetAngle > 10f) {
                    aiController.CachedTransform.Rotate(0, gazeSpeed * deltaTime, 0);
					}
					else if (targetAngle < -10f) {
                    aiController.CachedTransform.Rotate(0, -gazeSpeed * deltaTime, 0);
					}

			}

			return TaskStatus.Running;
		}

		private float GetTargetAngle() {
			Vector3 direction = aiController.TargetController.CachedTransform.position - aiController.CachedTransform.position;
			// The sign of behaviorTree.Angle chooses which way the caller turns.
			return behaviorTree.Angle(aiController.CachedTransform.forward, direction);
		}

		public override void OnEnd() {
			// The turn is undone only if the first tick ran and applied it.
			bool rotated = motionTimer != null;
			motionTimer = null;
            base.OnEnd();
			if (customAngleTarget != 0 && rotated) {
				aiController.CachedTransform.Rotate(0, -customAngleTarget, 0);
			}
		}
	}
}
