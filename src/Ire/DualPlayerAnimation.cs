/*
 * Runs the dual-weapon player's Animator: it attaches callbacks to states by path, then turns
 * evade and guard input into step or guard animations. SetMecanim and SetAttackCombo register
 * handlers through the inherited states table, keyed to points in each state's playback: command
 * windows, combo bookkeeping and the QuickEvade and QuickGuard cancels. SetCommand does not act on
 * evade or guard input directly; it hands it to ReserveCommand. QuickEvade and QuickGuard later
 * read reservedCmd, pick a move through EvadeTo or GuardTo and force the matching state with
 * Animator.Play. curCommand, reservedCmd, velocity and cmdDirection are shared by all these paths.
 */
using UnityEngine;

namespace Ire
{
    public class DualPlayerAnimation : PlayerAnimation
    {
        /// <summary>
        /// Full-path hashes compared with GetCurrentAnimatorStateInfo(0).fullPathHash and passed to
        /// Animator.Play; a path that does not exactly match the controller gives a hash that never
        /// matches any state.
        /// </summary>
        int guardIdle_State = Animator.StringToHash("Base Layer.GuardIdle");
        int guardRun_State = Animator.StringToHash("Base Layer.GuardRun");

        /// <summary>
        /// The four evade step states, used by IsEvading and by QuickEvade to jump straight into
        /// the chosen step.
        /// </summary>
        int forwardStep_State = Animator.StringToHash("Base Layer.Evade.ForwardStep");
        int backStep_State = Animator.StringToHash("Base Layer.Evade.BackStep");
        int leftStep_State = Animator.StringToHash("Base Layer.Evade.LeftStep");
        int rightStep_State = Animator.StringToHash("Base Layer.Evade.RightStep");

        protected override void Awake()
        {
            // Assigned ahead of base.Awake so the value is already in place when the base
            // initialization runs.
            itemType = ItemType.Dual;

            base.Awake();
        }

        protected override void SetMecanim()
        {
            // Without the states table or with initMecanim false, no callbacks are registered at
            // all.
            if (states == null)
            {
                return;
            }

            if (initMecanim == false)
            {
                return;
            }

            // Base registrations run first; the ones below add dual-weapon states on top of them.
            base.SetMecanim();

            // Entering GuardIdle halts movement at once through Stop.
            states[new[] { "Base Layer.GuardIdle" }].TransitionIn(Stop);

            // Both guard states share one per-frame handler, so moving between idle and run guard
            // keeps the same speed handling.
            states[new[] { "Base Layer.GuardIdle", "Base Layer.GuardRun" }].Update(UpdateGuard);

            // QuickEvade is registered from 0.6 and QuickGuard from 0.8, so the evade cancel is
            // offered before the guard cancel in this state.
            states[new[] { "Base Layer.Back_Release" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .After(0.6f, QuickEvade)
                .After(0.8f, QuickGuard);

            // All four steps share one setup: state flags are cleared on entry, a command window
            // runs from 0.3 to 0.8, and UpdateEvadeForward moves the character each frame.
            states[new[] { "Base Layer.Evade.ForwardStep", "Base Layer.Evade.BackStep", "Base Layer.Evade.LeftStep", "Base Layer.Evade.RightStep" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .At(0.3f, StartCommand)
                .At(0.8f, EndCommand)
                .Update(UpdateEvadeForward);

            // Hit reactions open no command window and only offer the cancels; Hit2 allows an
            // evade from 0.5, while Hit3 and Explode wait until 0.7.
            states[new[] { "Base Layer.Hit.Hit1" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.6f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Hit.Hit2" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.5f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Hit.Hit3" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.7f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Hit.Explode" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.7f, QuickEvade)
                .After(0.8f, QuickGuard);

            // The evade attack has a command window from 0.3 to 0.7 but registers no evade or
            // guard cancel.
            states[new[] { "Base Layer.Attack.Evade_Attack" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.3f, StartCommand)
                .At(0.7f, EndCommand);

            // Chain attacks that continue pair a command window with evade and guard cancels; the
            // window here is 0.3 to 0.75, and an evade is offered from 0.2.
            states[new[] { "Base Layer.Attack.1-1" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.3f, StartCommand)
                .At(0.75f, EndCommand)
                .After(0.2f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.1-2" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.3f, StartCommand)
                .At(0.7f, EndCommand)
                .After(0.2f, QuickEvade)
                .After(0.8f, QuickGuard);

            // Like 1-4 and 1-7, this state opens no command window and clears state on entry;
            // SetAttackCombo marks these as chain enders.
            states[new[] { "Base Layer.Attack.1-3" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.15f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.1-4" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.15f, QuickEvade)
                .After(0.8f, QuickGuard);

            // 1-5 and 1-6 open their command window at 0.15, before the 0.2 combo callback from
            // SetAttackCombo, unlike 1-1 and 1-2, which open at 0.3.
            states[new[] { "Base Layer.Attack.1-5" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.15f, StartCommand)
                .At(0.6f, EndCommand)
                .After(0.2f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.1-6" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.15f, StartCommand)
                .At(0.7f, EndCommand)
                .After(0.2f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.1-7" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.15f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.2-1" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.3f, StartCommand)
                .At(0.6f, EndCommand)
                .After(0.2f, QuickEvade)
                .After(0.8f, QuickGuard);

            // The 0.3 to 0.48 window here is the shortest input window of all the attacks.
            states[new[] { "Base Layer.Attack.2-2" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.3f, StartCommand)
                .At(0.48f, EndCommand)
                .After(0.2f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.2-3" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.5f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.2-4" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.15f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.2-5" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.3f, StartCommand)
                .At(0.65f, EndCommand)
                .After(0.2f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.2-6" }].Start(SetCmdDirection)
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.3f, StartCommand)
                .At(0.75f, EndCommand)
                .After(0.2f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Attack.2-7" }].Start(SetCmdDirection)
                .TransitionIn(ClearAll)
                .After(0.15f, QuickEvade)
                .After(0.8f, QuickGuard)
                .After(0.8f, QuickGuard);

            // Skills have no Start(SetCmdDirection) and no command window; they only get the
            // cancels, with the evade at 0.7, 0.75 and 0.8 for Skill1 to Skill3.
            states[new[] { "Base Layer.Skill1" }].TransitionIn(OnAnimatorTransitionIn)
                .After(0.7f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Skill2" }].TransitionIn(OnAnimatorTransitionIn)
                .After(0.75f, QuickEvade)
                .After(0.8f, QuickGuard);

            states[new[] { "Base Layer.Skill3" }].TransitionIn(OnAnimatorTransitionIn)
                .After(0.8f, QuickEvade)
                .After(0.8f, QuickGuard);
        }

        /// <summary>
        /// At 0.2 in every attack state, reports its place in a chain: 1-1 and 2-1 start one,
        /// middle states continue it, and the enders (1-3, 1-4, 1-7, 2-3, 2-4, 2-7) end it and call
        /// ClearCombo on leaving. The Command passed varies within a chain; 1-3 ends with Attack1
        /// while 1-4 ends with Attack2.
        /// </summary>
        protected override void SetAttackCombo()
        {
            states[new[] { "Base Layer.Attack.1-1" }].At(0.2f, delegate
            {
                StartCombo(Command.Attack1);
            });

            states[new[] { "Base Layer.Attack.1-2" }].At(0.2f, delegate
            {
                MidCombo(Command.Attack1);
            });

            states[new[] { "Base Layer.Attack.1-3" }].At(0.2f, delegate
            {
                EndCombo(Command.Attack1);
            })
            .TransitionOut(ClearCombo);

            states[new[] { "Base Layer.Attack.1-4" }].At(0.2f, delegate
            {
                EndCombo(Command.Attack2);
            })
            .TransitionOut(ClearCombo);

            states[new[] { "Base Layer.Attack.1-5" }].At(0.2f, delegate
            {
                MidCombo(Command.Attack2);
            });

            states[new[] { "Base Layer.Attack.1-6" }].At(0.2f, delegate
            {
                MidCombo(Command.Attack1);
            });

            states[new[] { "Base Layer.Attack.1-7" }].At(0.2f, delegate
            {
                EndCombo(Command.Attack2);
            })
            .TransitionOut(ClearCombo);


            states[new[] { "Base Layer.Attack.2-1" }].At(0.2f, delegate
            {
                StartCombo(Command.Attack2);
            });

            states[new[] { "Base Layer.Attack.2-2" }].At(0.2f, delegate
            {
                MidCombo(Command.Attack2);
            });

            states[new[] { "Base Layer.Attack.2-3" }].At(0.2f, delegate
            {
                EndCombo(Command.Attack2);
            })
            .TransitionOut(ClearCombo);

            states[new[] { "Base Layer.Attack.2-4" }].At(0.2f, delegate
            {
                EndCombo(Command.Attack1);
            })
            .TransitionOut(ClearCombo);

            states[new[] { "Base Layer.Attack.2-5" }].At(0.2f, delegate
            {
                MidCombo(Command.Attack1);
            });

            states[new[] { "Base Layer.Attack.2-6" }].At(0.2f, delegate
            {
                MidCombo(Command.Attack2);
            });

            states[new[] { "Base Layer.Attack.2-7" }].At(0.2f, delegate
            {
                EndCombo(Command.Attack1);
            })
            .TransitionOut(ClearCombo);
        }

        /// <summary>
        /// Runs each frame in GuardIdle and GuardRun, moving the character with the velocity that
        /// SetCommand stored for a guard.
        /// </summary>
        void UpdateGuard()
        {
            // 죽었으면 업데이트 할 필요 없음.
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            // Forward handling runs before the speed checks, so it happens even on frames that
            // brake to a stop.
            UpdateForward();

            // With no input, speed eases toward zero; at 60 fps the lerp factor is about 0.33, so
            // a speed of 0.9 drops to about 0.6 in one frame, and once it reaches 0.1 or less Stop
            // is called.
            if (velocity == Vector3.zero)
            {
                if (curSpeed > 0.1f)
                {
                    curSpeed = Mathf.Lerp(curSpeed, 0.0f, Time.deltaTime * 20.0f);
                }
                else
                {
                    Stop();
                }

                // Both blend vectors are reset so no running blend is left over when movement
                // resumes.
                runAniTo = Vector2.zero;
                curRunAni = Vector2.zero;
            }
            else
            {
                // Any nonzero velocity keeps the guard run going through RunTo with the given 0.3
                // values.
                RunTo(velocity, 0.3f, 0.3f);
            }
        }

        /// <summary>
        /// Works in two calls: if nothing is reserved it creates an empty reservation; if a
        /// reservation already holds Evade, it carries out the step and clears it.
        /// </summary>
        void QuickEvade()
        {
            // 죽었으면 리턴
            if (owner.HP.IsAlive == false)
            {
                // Dropping the reservation on death keeps stored input from being carried out
                // later.
                reservedCmd = null;
                return;
            }

            if (owner.Stamina.IsEnough(0f) == false)
            {
                return;
            }

            // Only acts while no other command is running, so an active attack window blocks the
            // cancel.
            if (curCommand != Command.None)
            {
                return;
            }

            // 회피중이면 리턴
            if (IsEvading())
            {
                return;
            }

            // 처음 예약이라면..
            if (reservedCmd == null)
            {
                // 예약한다.
                reservedCmd = new ReservedCmd();
            }
            else
            {
                if (reservedCmd.command == Command.Evade)
                {
                    // EvadeTo sets curCommand to one of the four steps, and the switch picks the
                    // matching state.
                    EvadeTo(reservedCmd.direction);

                    switch (curCommand)
                    {
                        case Command.ForwardStep:
                            // Play with normalized time 0 on layer 0 starts the step from its
                            // first frame at once, without a blended transition.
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

                    // The reservation is cleared once it has been carried out, so one input gives
                    // one evade.
                    reservedCmd = null;
                }
            }
        }

        /// <summary>
        /// Same two-call reservation scheme as QuickEvade, but for Guard, and it does not check
        /// stamina.
        /// </summary>
        void QuickGuard()
        {
            // 죽었으면 리턴
            if (owner.HP.IsAlive == false)
            {
                reservedCmd = null;
                return;
            }

            if (curCommand != Command.None)
            {
                return;
            }

            // 가드중이면 리턴
            if (IsGuarding())
            {
                return;
            }

            // 처음 예약이라면...
            if (reservedCmd == null)
            {
                // 예약한다.
                reservedCmd = new ReservedCmd();
            }
            else
            {
                if (reservedCmd.command == Command.Guard)
                {
                    GuardTo(reservedCmd.direction);

                    // Jumps straight to the start of GuardIdle, whose TransitionIn handler calls
                    // Stop.
                    animator.Play(guardIdle_State, 0, 0);

                    reservedCmd = null;
                }
            }
        }

        /// <summary>
        /// Dead owners ignore commands; otherwise base handling runs first, and then Evade and
        /// Guard get their dual-weapon meaning.
        /// </summary>
        protected override void ApplyCommand(Vector3 direction, Command cmd)
        {
            // 죽었으면 리턴
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            base.ApplyCommand(direction, cmd);

            switch (cmd)
            {
                case Command.Evade:
                    {
                        EvadeTo(direction);
                    }
                    break;
                case Command.Guard:
                    {
                        GuardTo(direction);
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps an input direction to a step relative to the owner's facing; the y parts are
        /// removed so slopes and tilt do not change the dot products.
        /// </summary>
        void EvadeTo(Vector3 to)
        {
            if (owner.Stamina.IsEnough(0f) == false)
            {
                return;
            }

            Vector3 ownerForward = owner.CachedTransform.forward;
            ownerForward.y = 0.0f;
            ownerForward.Normalize();

            Vector3 ownerRight = owner.CachedTransform.right;
            ownerRight.y = 0.0f;
            ownerRight.Normalize();

            Vector3 toDir = to;
            toDir.y = 0.0f;
            toDir.Normalize();

            // 입력방향 없을 경우 뒤로 회피
            if (toDir == Vector3.zero)
            {
                cmdDirection = Vector3.zero;
                curCommand = Command.BackStep;
            }
            else
            {
                float forwardFactor = Vector3.Dot(toDir, ownerForward);
                float rightFactor = Vector3.Dot(toDir, ownerRight);

                // With thresholds of 0.8 and 0.2, straight right gives forward 0 and right 1, so
                // RightStep. A forward-right diagonal (0.707, 0.707) is not above 0.8 forward, so
                // it also becomes RightStep. An input 30 degrees off forward gives 0.866, so
                // ForwardStep.
                float forwardThreshold = 0.8f;
                float sideThreshold = 1.0f - forwardThreshold;

                if (forwardFactor > forwardThreshold)
                {
                    cmdDirection = Vector3.zero;
                    curCommand = Command.ForwardStep;
                }
                else if (forwardFactor < -forwardThreshold)
                {
                    cmdDirection = Vector3.zero;
                    curCommand = Command.BackStep;
                }
                else if (rightFactor < -sideThreshold)
                {
                    cmdDirection = Vector3.zero;
                    curCommand = Command.LeftStep;
                }
                else if (rightFactor > sideThreshold)
                {
                    cmdDirection = Vector3.zero;
                    curCommand = Command.RightStep;
                }
            }
        }

        /// <summary>
        /// Refuses to start a guard while layer 0 is blending between states, leaving curCommand
        /// unchanged.
        /// </summary>
        void GuardTo(Vector3 dir)
        {
            bool isTransition = animator.IsInTransition(0);
            if (isTransition)
            {
                return;
            }

            curCommand = Command.Guard;
        }

        /// <summary>
        /// Guard states report a fixed 0.3; every other state uses the base value.
        /// </summary>
        public override float GetRelax()
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

            if (info.fullPathHash == guardIdle_State || info.fullPathHash == guardRun_State)
            {
                return 0.3f;
            }

            return base.GetRelax();
        }

        public override bool IsGuarding()
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            
            if (info.fullPathHash == guardIdle_State || info.fullPathHash == guardRun_State)
            {
                return true;
            }

            // 수비중 기본 자세도 가드 상태로 본다.
            if (info.fullPathHash == defense0_State &&
                curCommand == Command.Guard)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The four dual-weapon steps count as evading in addition to whatever the base class
        /// treats as evading.
        /// </summary>
        public override bool IsEvading()
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

            if (info.fullPathHash == forwardStep_State ||
                info.fullPathHash == backStep_State ||
                info.fullPathHash == leftStep_State ||
                info.fullPathHash == rightStep_State)
            {
                return true;
            }

            return base.IsEvading();
        }

        public override void SetCommand(Vector3 vel, Command cmd)
        {
            switch (cmd)
            {
                case Command.None:
                case Command.Run:
                    {
                        // Releasing to None or Run clears an active guard, then falls through to
                        // base handling.
                        if (curCommand == Command.Guard)
                        {
                            ClearCommand();
                        }
                    }
                    break;
                case Command.Evade:
                    {
                        // Evade input only reserves and never reaches the base class; QuickEvade
                        // carries it out later.
                        ReserveCommand(vel, cmd);
                        return;
                    }
                case Command.Guard:
                    {
                        // The velocity is stored even when no new reservation is made, because
                        // UpdateGuard uses it to move while guarding.
                        velocity = vel;

                        if (curCommand != Command.Guard)
                        {
                            ReserveCommand(vel, cmd);
                        }

                        // 가드 명령에 대한 "바로 처리" 는 무시한다.
                        // quickguard() 에서 처리한다.
                        return;
                    }
            }

            base.SetCommand(vel, cmd);
        }
    }
}
