/*
 * Drives the one-handed weapon's player animation by hooking callbacks onto Animator states,
 * turning evade and guard input into reserved commands, and running a rage mode. SetCommand
 * reserves evade and guard requests. The QuickEvade and QuickGuard hooks on attack, hit and evade
 * states later take a matching reservation and jump the Animator straight to a step or guard
 * state. The raging flag is shared by StartSkill, StopRage, OnNeutralIn and the Raging condition.
 * EndRage runs either at once from StopRage or later from the EndRage state's entry hook.
 */
using UnityEngine;

namespace Ire
{
    public class OneHandPlayerAnimation : PlayerAnimation
    {
        /// <summary>
        /// Full-path hashes are compared against fullPathHash from GetCurrentAnimatorStateInfo and
        /// passed to Animator.Play, so each string must match the Animator's layer and sub-state
        /// machine path exactly or the checks silently never match.
        /// </summary>
        private int guardIdle_State = Animator.StringToHash("Base Layer.GuardIdle");
        private int guardRun_State = Animator.StringToHash("Base Layer.GuardRun");
        private int forwardStep_State = Animator.StringToHash("Base Layer.Evade.ForwardStep");
        private int backStep_State = Animator.StringToHash("Base Layer.Evade.BackStep");
        private int leftStep_State = Animator.StringToHash("Base Layer.Evade.LeftStep");
        private int rightStep_State = Animator.StringToHash("Base Layer.Evade.RightStep");
        private int startRage_State = Animator.StringToHash("Base Layer.StartRage");
        private int rageAttack_01_1_State = Animator.StringToHash("Base Layer.Attack.RageAttack_01_1");
        private int rageAttack_01_2_State = Animator.StringToHash("Base Layer.Attack.RageAttack_01_2");
        private int rageAttack_01_3_State = Animator.StringToHash("Base Layer.Attack.RageAttack_01_3");
        private int rageAttack_01_4_State = Animator.StringToHash("Base Layer.Attack.RageAttack_01_4");
        private int rageAttack_02_1_State = Animator.StringToHash("Base Layer.Attack.RageAttack_02_1");
        private int rageAttack_02_2_State = Animator.StringToHash("Base Layer.Attack.RageAttack_02_2");
        private int rageAttack_02_3_State = Animator.StringToHash("Base Layer.Attack.RageAttack_02_3");
        /// <summary>
        /// True from StartSkill's rage start until StopRage or Reset. While set, OnNeutralIn leaves
        /// the weapon animation alone and StopRage has work to do.
        /// </summary>
        private bool raging = false;

        protected override void Awake()
        {
            // Set before base.Awake runs, so anything base.Awake reads from itemType already sees
            // OneHand.
            this.itemType = ItemType.OneHand;

            base.Awake();
        }

        public override void Reset()
        {
            base.Reset();

			// Rage is cleared only after the base reset so the one-hand state starts neutral
			// again; owner.EndRage is not called here.
			this.raging = false;
        }

        protected override void SetMecanim()
        {
            // Both guards return before any hook is registered, so calling this before states
            // exist or before initMecanim is set registers nothing.
            if (this.states == null)
            {
                return;
            }

            if (!initMecanim)
            {
                return;
            }

            // The base registrations come first; the chains below add one-hand hooks to the same
            // state entries.
            base.SetMecanim();

            // outside states

            this.states[new System.Func<bool>(() => { return this.raging; })] = "Raging";

			// guard

			this.states["Base Layer.GuardIdle"].TransitionIn(() => { this.Stop(); });

			// Both guard states share one per-frame update, so movement while guarding is handled
			// the same standing or running.
			this.states["Base Layer.GuardIdle", "Base Layer.GuardRun"].Update(() => { this.UpdateGuard(); });

            // rage attack

            this.states["Base Layer.StartRage"].TransitionIn(OnAnimatorTransitionIn);

            // Two TransitionIn hooks are chained, so entering EndRage runs the common transition
            // handler and then EndRage. This is the deferred path StopRage relies on when
            // StopRageNow returns false.
            this.states["Base Layer.EndRage"].TransitionIn(OnAnimatorTransitionIn).TransitionIn(() => { this.EndRage(); });


            // evade

            this.states["Base Layer.Back_Release"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .After(0.6f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            // Side steps and forward/back steps carry identical timings. Command starts at 0.18
            // and ends at 0.55, and the chain-evade and chain-guard windows open at 0.3 and 0.7.
            // Timings for these two pairs are kept separate, so a change to one leaves the other
            // as is.
            this.states["Base Layer.Evade.LeftStep", "Base Layer.Evade.RightStep"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(() => { this.ClearAll(); })
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.3f, () => { this.QuickEvade(); })
                .After(0.7f, () => { this.QuickGuard(); })
                .Update(() => { this.UpdateEvadeForward(); });

            this.states["Base Layer.Evade.ForwardStep", "Base Layer.Evade.BackStep"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(() => { this.ClearAll(); })
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.3f, () => { this.QuickEvade(); })
                .After(0.7f, () => { this.QuickGuard(); })
                .Update(() => { this.UpdateEvadeForward(); });


            // hit

            this.states["Base Layer.Hit.Hit1"]
               .Start(() => { this.SetCmdDirection(); })
               .TransitionIn(() => { this.ClearAll(); })
               .After(0.6f, () => { this.QuickEvade(); })
               .After(0.8f, () => { this.QuickGuard(); });

            // Each hit reaction opens its evade window at its own point (0.6, 0.5, 0.7 and 0.7 for
            // Hit1, Hit2, Hit3 and Explode) but shares the guard window at 0.8.
            this.states["Base Layer.Hit.Hit2"]
               .Start(() => { this.SetCmdDirection(); })
               .TransitionIn(() => { this.ClearAll(); })
               .After(0.5f, () => { this.QuickEvade(); })
               .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Hit.Hit3"]
               .Start(() => { this.SetCmdDirection(); })
               .TransitionIn(() => { this.ClearAll(); })
               .After(0.7f, () => { this.QuickEvade(); })
               .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Hit.Explode"]
               .Start(() => { this.SetCmdDirection(); })
               .TransitionIn(() => { this.ClearAll(); })
               .After(0.7f, () => { this.QuickEvade(); })
               .After(0.8f, () => { this.QuickGuard(); });


            // attack

            this.states["Base Layer.Attack.Evade_Attack"]
               .Start(() => { this.SetCmdDirection(); })
               .TransitionIn(OnAnimatorTransitionIn)
               .At(0.2f, () => { this.StartCommand(); })
               .At(0.7f, () => { this.EndCommand(); });

            // Opening hits of a combo enter through OnAnimatorTransitionIn, while combo finishers
            // such as Attack_01_3 enter through ClearAll and register no StartCommand/EndCommand
            // pair.
            this.states["Base Layer.Attack.Attack_01_1"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.Attack_01_2"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.Attack_01_3"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(() => { this.ClearAll(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.Attack_02_1"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.Attack_02_2"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.15f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.Attack_02_3"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(() => { this.ClearAll(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.Attack_02_4"]
               .Start(() => { this.SetCmdDirection(); })
               .TransitionIn(OnAnimatorTransitionIn)
               .At(0.15f, () => { this.StartCommand(); })
               .At(0.55f, () => { this.EndCommand(); })
               .After(0.2f, () => { this.QuickEvade(); })
               .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.Attack_02_5"]
               .Start(() => { this.SetCmdDirection(); })
               .TransitionIn(() => { this.ClearAll(); })
               .After(0.2f, () => { this.QuickEvade(); })
               .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.RageAttack_01_1"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.RageAttack_01_2"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.RageAttack_01_3"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.RageAttack_01_4"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.2f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            // Here the evade and guard windows open together at 0.9, later than the normal
            // attacks' 0.2 and 0.8, so the rage finisher stays committed longer before either can
            // cut in.
            this.states["Base Layer.Attack.RageAttack_02_1"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.9f, () => { this.QuickEvade(); })
                .After(0.9f, () => { this.QuickGuard(); });

            this.states["Base Layer.Attack.RageAttack_02_2"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(OnAnimatorTransitionIn)
                .At(0.18f, () => { this.StartCommand(); })
                .At(0.55f, () => { this.EndCommand(); })
                .After(0.8f, () => { this.QuickEvade(); })
                .After(0.8f, () => { this.QuickGuard(); });

            // The last rage attack registers only direction setup and ClearAll, with no command or
            // evade/guard windows, so it cannot be cancelled by these hooks.
            this.states["Base Layer.Attack.RageAttack_02_3"]
                .Start(() => { this.SetCmdDirection(); })
                .TransitionIn(() => { this.ClearAll(); });

        }

        protected override void SetAttackCombo()
        {
            // Each attack registers a combo stage at 0.2: start, middle, then end, with ClearCombo
            // on leaving the final state so the next chain starts fresh.
            this.states["Base Layer.Attack.Attack_01_1"]
                .At(0.2f, () => { this.StartCombo(Command.Attack1); });
            this.states["Base Layer.Attack.Attack_01_2"]
                .At(0.2f, () => { this.MidCombo(Command.Attack1); });
            this.states["Base Layer.Attack.Attack_01_3"]
                .At(0.2f, () => { this.EndCombo(Command.Attack1); })
                .TransitionOut(() => { this.ClearCombo(); });

            this.states["Base Layer.Attack.Attack_02_1"]
                .At(0.2f, () => { this.StartCombo(Command.Attack2); });
            this.states["Base Layer.Attack.Attack_02_2"]
                .At(0.2f, () => { this.MidCombo(Command.Attack2); });
            this.states["Base Layer.Attack.Attack_02_3"]
                .At(0.2f, () => { this.EndCombo(Command.Attack2); })
                .TransitionOut(() => { this.ClearCombo(); });
            // Attack_02_4 and Attack_02_5 report Attack1, not Attack2, so this branch of the
            // second chain is tracked as an Attack1 combo ending at Attack_02_5.
            this.states["Base Layer.Attack.Attack_02_4"]
                .At(0.2f, () => { this.MidCombo(Command.Attack1); });
            this.states["Base Layer.Attack.Attack_02_5"]
                .At(0.2f, () => { this.EndCombo(Command.Attack1); })
                .TransitionOut(() => { this.ClearCombo(); });
        }

		private void UpdateGuard()
		{
			// A dead owner gets no guard movement at all, not even the stop below.
			if (!owner.HP.IsAlive)
			{
				return;
			}

			this.UpdateForward();

			// With no input the guard run speed decays instead of stopping at once. For example,
			// at deltaTime 0.016 the lerp factor is 0.32, so curSpeed 1.0 drops to 0.68 in one
			// frame. Stop is called only once it is at or under 0.1.
			if (this.velocity == Vector3.zero)
			{
				if (curSpeed > 0.1f)
				{
					curSpeed = Mathf.Lerp(curSpeed, 0f, Time.deltaTime * 20f);
				}
				else
				{
					this.Stop();
				}

				// Both run blend vectors are zeroed every idle frame so the guard run animation
				// does not keep blending toward the last input.
				runAniTo = Vector2.zero;
				curRunAni = Vector2.zero;
			}
			else
			{
				// Velocity here is the value SetCommand stored for a Guard command.
				this.RunTo(this.velocity, 0.3f, 0.3f);
			}
		}

        private void QuickEvade()
        {
            // On death any pending reservation is dropped so it cannot fire later.
            if (!owner.HP.IsAlive)
            {
                reservedCmd = null;
                return;
            }

            if (!owner.Stamina.IsEnough(0f))
            {
                return;
            }

            // A command already in progress, or an evade already playing, blocks the chain evade;
            // the reservation is kept for a later window.
            if (this.curCommand != Command.None)
            {
                return;
            }

            if (base.IsEvading())
            {
                return;
            }

            // With no reservation a fresh one is created; with an Evade reservation it is
            // consumed. Any other reserved command is left untouched for its own hook.
            if (reservedCmd == null)
            {
                reservedCmd = new ReservedCmd();
            }
            else if (reservedCmd.command == Command.Evade)
            {
                // EvadeTo sets curCommand to one of the four steps. If it sets none, curCommand
                // stays None, so the switch matches nothing and no state is played, yet the
                // reservation is still cleared.
                this.EvadeTo(reservedCmd.direction);

                switch (curCommand)
                {
                    case Command.ForwardStep:
                        // Playing at normalized time 0 on layer 0 restarts the step from its first
                        // frame even if the Animator is mid-transition.
                        this.animator.Play(forwardStep_State, 0, 0f);
                        break;
                    case Command.BackStep:
                        this.animator.Play(backStep_State, 0, 0f);
                        break;
                    case Command.LeftStep:
                        this.animator.Play(leftStep_State, 0, 0f);
                        break;
                    case Command.RightStep:
                        this.animator.Play(rightStep_State, 0, 0f);
                        break;
                }

                reservedCmd = null;
            }
        }

        private void QuickGuard()
        {
            if (!owner.HP.IsAlive)
            {
                reservedCmd = null;
                return;
            }

            // Same gating as QuickEvade except for stamina: any running command or an active guard
            // defers the reserved guard.
            if (curCommand != Command.None)
            {
                return;
            }

            if (this.IsGuarding())
            {
                return;
            }

            if (reservedCmd == null)
            {
                reservedCmd = new ReservedCmd();
            }
            else if (reservedCmd.command == Command.Guard)
            {
                this.GuardTo(reservedCmd.direction);

				// The guard pose is forced directly from the start, bypassing the Animator's
				// transitions.
				this.animator.Play(guardIdle_State, 0, 0f);

				reservedCmd = null;
            }
        }

        protected override void ApplyCommand(Vector3 direction, Command cmd)
        {
            // A dead owner ignores commands entirely, so base.ApplyCommand is skipped too.
            if (!owner.HP.IsAlive)
            {
                return;
            }

            base.ApplyCommand(direction, cmd);

            switch (cmd)
            {
                case Command.Evade:
                    this.EvadeTo(direction);
                    break;
                case Command.Guard:
                    this.GuardTo(direction);
                    break;
            }
        }

        private void EvadeTo(Vector3 to)
        {
            if (!owner.Stamina.IsEnough(0f))
            {
                return;
            }

            // Forward, right and target are flattened to the ground plane and normalized, so
            // height differences do not skew the direction choice.
            Vector3 forward = owner.CachedTransform.forward;
            forward.y = 0f;
            forward.Normalize();
            Vector3 right = owner.CachedTransform.right;
            right.y = 0f;
            right.Normalize();
            Vector3 normalizedTo = to;
            normalizedTo.y = 0f;
            normalizedTo.Normalize();

            // No direction (zero input) defaults to a back step.
            if (normalizedTo == Vector3.zero)
            {
                this.cmdDirection = Vector3.zero;
                this.curCommand = Command.BackStep;
            }
            else
            {
                // Thresholds are f = 0.8 on the forward axis and b = 0.2 on the side axis, and
                // forward/back win first. For a target 45 degrees to the front-right, dot and side
                // are both about 0.707. Dot fails 0.8, so side > 0.2 selects RightStep. Directions
                // that match none of the four branches leave curCommand unchanged.
                float dot = Vector3.Dot(normalizedTo, forward);
                float side = Vector3.Dot(normalizedTo, right);
                float f = 0.8f;
                float b = 1f - f;

                // front
                if (dot > f)
                {
                    this.cmdDirection = Vector3.zero;
                    this.curCommand = Command.ForwardStep;
                }
                // back
                else if (dot < -f)
                {
                    this.cmdDirection = Vector3.zero;
                    this.curCommand = Command.BackStep;
                }
                // left
                else if (side < -b)
                {
                    this.cmdDirection = Vector3.zero;
                    this.curCommand = Command.LeftStep;
                }
                // right
                else if (side > b)
                {
                    this.cmdDirection = Vector3.zero;
                    this.curCommand = Command.RightStep;
                }
            }
        }

        private void GuardTo(Vector3 dir)
        {
            // While layer 0 is blending between states the guard request is ignored, so a caller
            // must retry later.
            bool transition = this.animator.IsInTransition(0);
            if (transition)
            {
                return;
            }

            // The dir argument is not used; only curCommand changes.
            this.curCommand = Command.Guard;
        }

        public override float GetRelax()
        {
            var state = this.animator.GetCurrentAnimatorStateInfo(0);

            // Both guard states return a fixed 0.3; any other state defers to the base value.
            if (state.fullPathHash == guardIdle_State ||
                state.fullPathHash == guardRun_State)
            {
                return 0.3f;
            }
            else
            {
                return base.GetRelax();
            }
        }

        public override bool IsGuarding()
        {
            var state = this.animator.GetCurrentAnimatorStateInfo(0);

            if (state.fullPathHash == guardIdle_State ||
                state.fullPathHash == guardRun_State)
            {
                return true;
            }
            else if (state.fullPathHash == defense0_State &&
                curCommand == Command.Guard)
            {
                return true;
            }

            return false;
        }

        public override bool IsEvading()
        {
            var state = this.animator.GetCurrentAnimatorStateInfo(0);

            if (state.fullPathHash == forwardStep_State ||
                state.fullPathHash == backStep_State || 
				state.fullPathHash == leftStep_State ||
                state.fullPathHash == rightStep_State)
            {
                return true;
            }

            // The four step states count as evading; otherwise the base decides.
            return base.IsEvading();
        }

		public override void SetCommand(Vector3 vel, Command cmd)
		{
            switch (cmd)
            {
                case Command.None:
                case Command.Run:
                    // Plain movement or no input ends an active guard command, then still falls
                    // through to the base handling.
                    if (curCommand == Command.Guard)
                    {
                        ClearCommand();
                    }
                    break;
                case Command.Evade:
                    // Evade is only reserved here and returns before base.SetCommand; it takes
                    // effect when a QuickEvade window consumes it or through ApplyCommand.
                    this.ReserveCommand(vel, cmd);
                    return;
                case Command.Guard:
                    // The velocity is stored even while already guarding so UpdateGuard keeps
                    // steering. A new reservation is made only when the guard is not yet the
                    // current command.
                    this.velocity = vel;
                    if (curCommand != Command.Guard)
                    {
                        this.ReserveCommand(vel, cmd);
                    }
                    return;
            }

			// Commands other than Evade and Guard, and the None/Run cases after their guard check,
			// are handled by the base.
			base.SetCommand(vel, cmd);
		}

        protected override void StartSkill()
        {
            if (!owner.HP.IsAlive)
            {
                return;
            }

            // not neutral ?
            if (!IsNeutral())
            {
                return;
            }

            // is already skilling ?
            if (IsSkilling())
            {
                return;
            }

            // not enough ?
            if (!owner.Stamina.IsEnough(0f))
            {
                return;
            }

            // start rage ?
            if (owner.Rage.IsFull())
            {
                raging = true;

                this.animator.Play(startRage_State, 0, 0f);

                owner.StartRage();
            }
        }

        public override void OnNeutralIn()
        {
            base.OnNeutralIn();

            if (!this.raging)
            {
                // idle
                if (!IsPlayingWeaponAnimation("Base Layer.Idle") &&
                    !IsPlayingWeaponAnimation("Base Layer.End"))
                {
                    this.PlayWeaponAnimation("Base Layer.Idle");
                }
            }
        }

        public override void StopRage()
        {
            // Calling this when not raging does nothing, so repeated calls are harmless.
            if (!raging)
            {
                return;
            }

            raging = false;

            // If a protected attack is still playing, EndRage is left to the EndRage state's entry
            // hook registered in SetMecanim.
            if (this.StopRageNow())
            {
                this.EndRage();
            }
        }

        protected bool StopRageNow()
        {
            // A dead owner ends rage at once regardless of the playing state.
            if (!owner.HP.IsAlive)
            {
                return true;
            }

            // Returns false while a back attack, fatal or part skill, or any rage attack state is
            // playing, so rage is not cut off mid-move; any other state returns true.
            var state = this.animator.GetCurrentAnimatorStateInfo(0);

            // back attack
            if (state.fullPathHash == backAttack_State)
            {
                return false;
            }

            // skill
            if (state.fullPathHash == fatalAttack1_State ||
                state.fullPathHash == fatalAttack2_State ||
                state.fullPathHash == partAttack_State)
            {
                return false;
            }

            // skill rage
            if (state.fullPathHash == rageAttack_01_1_State ||
                state.fullPathHash == rageAttack_01_2_State ||
                state.fullPathHash == rageAttack_01_3_State ||
                state.fullPathHash == rageAttack_01_4_State)
            {
                return false;
            }

            // skill rage
            if (state.fullPathHash == rageAttack_02_1_State ||
                state.fullPathHash == rageAttack_02_2_State ||
                state.fullPathHash == rageAttack_02_3_State)
            {
                return false;
            }

            return true;
        }

        protected void EndRage()
        {
            // The left weapon's End animation is played only if that animator exists. OnNeutralIn
            // checks for End so it does not override this animation with Idle.
            if (this.weapon_L_Animator != null)
            {
                this.weapon_L_Animator.Play("Base Layer.End", 0, 0f);
            }

            // Clears the running command before telling the owner rage is over.
            this.ClearCommand();

            owner.EndRage();
        }
    }
}
