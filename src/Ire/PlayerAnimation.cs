/*
 * Drives a player character's Animator by binding animator parameters and per-state callbacks,
 * then turning input commands into movement, queued attacks, skill charging, potion use, gestures
 * and damage reactions. SetCommand stores the run velocity or queues an attack in reservedCmd.
 * UpdateNeutral runs during Idle, Run and Gesture: it turns and moves the character, opens a
 * reservation slot through StartCommand and applies a queued attack through EndCommand. Skills go
 * through a Charge state whose exits raise chargeCount until FireSkill plays a skill state. Hit
 * chooses hit, guard or explosion states. The shared fields velocity, reservedCmd, chargeCount,
 * stiff and gesture are reset together by Reset, Die and SetManualPlay.
 */
using UnityEngine;

namespace Ire
{
    public abstract class PlayerAnimation : CharacterAnimation
    {
        /// <summary>
        /// Slot for an attack waiting to be applied. While it is null, ReserveCommand drops
        /// attacks. StartCommand creates it, EndCommand consumes it, and neutral entry, defense
        /// entry, death and resets discard it.
        /// </summary>
        protected ReservedCmd reservedCmd;

        /// <summary>
        /// Called last in SetMecanim, so subclass attack bindings are added after all the bindings
        /// made here.
        /// </summary>
        protected abstract void SetAttackCombo();

		/// <summary>
		/// Full-path hashes compared against layer 0's fullPathHash and passed to animator.Play. A
		/// state renamed in the controller still hashes, so comparisons against it just stop
		/// matching.
		/// </summary>
		protected int charge_State      = Animator.StringToHash("Base Layer.Charge");
		protected int skill1_State      = Animator.StringToHash("Base Layer.Skill1");
		protected int skill2_State      = Animator.StringToHash("Base Layer.Skill2");
		protected int skill3_State      = Animator.StringToHash("Base Layer.Skill3");
		protected int partAttack_State  = Animator.StringToHash("Base Layer.Part_Attack");
		protected int fatal1_State      = Animator.StringToHash("Base Layer.StartFatal1");
		protected int fatal2_State      = Animator.StringToHash("Base Layer.StartFatal2");
		protected int fatalHold1_State  = Animator.StringToHash("Base Layer.Fatal_Hold1");
		protected int fatalHit1_State   = Animator.StringToHash("Base Layer.Fatal_Hit1");
		protected int fatalHold2_State  = Animator.StringToHash("Base Layer.Fatal_Hold2");
		protected int fatalHit2_State   = Animator.StringToHash("Base Layer.Fatal_Hit2");
		protected int fatalAttack1_State= Animator.StringToHash("Base Layer.Fatal_Attack1");
		protected int fatalAttack2_State= Animator.StringToHash("Base Layer.Fatal_Attack2");
		protected int revive_State      = Animator.StringToHash("Base Layer.Revive");
		protected int falling_State     = Animator.StringToHash("Base Layer.Falling");
		protected int pray_State        = Animator.StringToHash("Base Layer.Pray");

		/// <summary>
		/// Guard reactions ranked weakest (Defense0) to strongest (Defense4); Hit picks one by
		/// guard level and IsDefensing ranks them.
		/// </summary>
		protected int defense0_State = Animator.StringToHash("Base Layer.Defense.Defense0");
		protected int defense1_State = Animator.StringToHash("Base Layer.Defense.Defense1");
		protected int defense2_State = Animator.StringToHash("Base Layer.Defense.Defense2");
		protected int defense3_State = Animator.StringToHash("Base Layer.Defense.Defense3");
		protected int defense4_State = Animator.StringToHash("Base Layer.Defense.Defense4");

		/// <summary>
		/// Current gesture index fed to the "Gesture" parameter; -1 means none, and StopGesture
		/// treats a negative value as already stopped.
		/// </summary>
		protected float gesture = -1;

        protected Vector3 velocity = Vector3.zero;
        protected Vector3 cmdDirection = Vector3.zero;

        /// <summary>
        /// -1 means not charging. StartCharge sets 0 and every exit from the Charge state adds one.
        /// It only changes through SetChargeCount, so the owner is notified of each value.
        /// </summary>
        protected int chargeCount = -1;

		/// <summary>
		/// Clears motion and charge, runs the base reset, then drops the reservation and run blend.
		/// SetManualPlay repeats most of this and also clears animator commands and combos.
		/// </summary>
		public override void Reset()
		{
			velocity = Vector3.zero;

			curSpeed = 0;
            SetChargeCount(-1);

            base.Reset();

            reservedCmd = null;

			runAniTo = Vector2.zero;
			curRunAni = Vector2.zero;

            stiff = 0;

            SetManualPlay();
        }

		/// <summary>
		/// Nothing is bound until states exists and initMecanim is set. Each getter below is paired
		/// with an animator parameter name.
		/// </summary>
		protected override void SetMecanim()
		{
			if ( states == null ) return;
			if ( initMecanim == false ) return;

	        base.SetMecanim();
			states[()=>gesture] = "Gesture";

			// The getter eases curRunAni toward runAniTo each time it is evaluated, and snaps once
			// within 0.01. Example: current 0, target 1, deltaTime 0.02 gives t = 0.04, so the
			// value becomes 0.04.
			states[()=>{ if (Mathf.Abs(curRunAni.x - runAniTo.x) < 0.01f) { curRunAni.x = runAniTo.x; } else { curRunAni.x = Mathf.Lerp(curRunAni.x, runAniTo.x, Time.deltaTime*2); } return curRunAni.x; }] = "RunAniX";
			states[()=>{ if (Mathf.Abs(curRunAni.y - runAniTo.y) < 0.01f) { curRunAni.y = runAniTo.y; } else { curRunAni.y = Mathf.Lerp(curRunAni.y, runAniTo.y, Time.deltaTime*2); } return curRunAni.y; }] = "RunAniY";

            states[ () => chargeCount ] = "ChargeCount";
            states[ () => curSpeed    ] = "Speed";

            // Places the current run speed between move speed and full run speed. Example: move 2,
            // run 6, current 4 gives (4-2)/(6-2) = 0.5. Without an owner it reports 0.
            states[ () => 
            { 
                if ( owner==null) return 0;
                return (owner.CurRunSpeed - owner.CurMoveSpeed) / (owner.runSpeed - owner.CurMoveSpeed); 
            } ] = "RunSpeed";

	        // Idle, Run and Gesture all share UpdateNeutral, so movement and queued attacks keep
	        // working during a gesture.
	        states[ "Base Layer.Idle" ].TransitionIn( OnNeutralIn );
	        states[ "Base Layer.Idle", "Base Layer.Run", "Base Layer.Gesture" ].Update( UpdateNeutral );
			states[ "Base Layer.Gesture" ].TransitionIn( StartGesture ).TransitionOut(StopGesture);

            // Charge clears on entry and sets the count to 0 at 0.1. Its exit adds a charge, which
            // has no effect if the state is left before 0.1 because the count is still -1.
            states[ "Base Layer.Charge" ].TransitionIn( ClearAll ).At(0.1f, StartCharge).TransitionOut(AddCharge);
            states[ "Base Layer.Skill1" ].TransitionIn( ClearAll );
            states[ "Base Layer.Skill2" ].TransitionIn( ClearAll );
            states[ "Base Layer.Skill3" ].TransitionIn( ClearAll );
            states[ "Base Layer.UsePortion" ].TransitionIn( ClearAll );
			states[ "Base Layer.Revive" ].TransitionIn( ClearAll );
			states[ "Base Layer.Pray"].TransitionIn( StartGesture ).TransitionOut(StopGesture);
			states[ "Base Layer.Fatal_Hold1", "Base Layer.Fatal_Hit1"].TransitionIn(ClearAll);
			states[ "Base Layer.Fatal_Hold2", "Base Layer.Fatal_Hit2"].TransitionIn(ClearAll);
            states[ "Base Layer.StartFatal1" ].TransitionIn(ClearAll);
            // Besides clearing, the Fatal states reveal a breakable part: head for Fatal1, chest
            // for Fatal2.
            states[ "Base Layer.Fatal1" ].TransitionIn(ClearAll).TransitionIn(ShowHeadBrakablePart);
            states[ "Base Layer.StartFatal2" ].TransitionIn(ClearAll);
            states[ "Base Layer.Fatal2" ].TransitionIn(ClearAll).TransitionIn(ShowChestBreakablePart);
            states[ "Base Layer.Part_Attack" ].TransitionIn(ClearAll);
            states[ "Base Layer.Fatal_Attack1" ].TransitionIn(ClearAll);
            states[ "Base Layer.Fatal_Attack2" ].TransitionIn(ClearAll);
			// Entering any guard state runs OnAnimatorTransitionIn, which cancels charging and any
			// queued attack.
			states[ "Base Layer.Defense.Defense0", "Base Layer.Defense.Defense1", "Base Layer.Defense.Defense2", "Base Layer.Defense.Defense3", "Base Layer.Defense.Defense4"].TransitionIn(OnAnimatorTransitionIn);
            SetAttackCombo();
        }

        private void Update()
        {
            // stiff counts down in seconds and stops at zero. Example: 0.3 lasts about 18 frames
            // at 60 fps.
            stiff = Mathf.Max(0, stiff - Time.deltaTime);
        }

        /// <summary>
        /// Turning is skipped during back and part attacks. A locked target wins over the input
        /// velocity and is flattened to the horizontal plane; with neither, the current facing is
        /// kept.
        /// </summary>
        protected void UpdateForward()
        {
            if ( owner.IsBackAttacking )return;
            if ( owner.IsPartAttacking )return;
            Vector3 forward = velocity;
            if ( owner.TargetController != null )
            {
                forward = owner.TargetController.CachedTransform.position - owner.CachedTransform.position;
                forward.y = 0;
                forward.Normalize();
            }
            if( forward == Vector3.zero ) forward = owner.CachedTransform.forward;

            var a = Vector3.Angle(owner.CachedTransform.forward, forward);

            // Turns wider than 140 degrees snap at once. Smaller ones blend with t = deltaTime*10,
            // for example 0.2 per frame at 0.02 s.
            if( a > 140  ) {
                owner.CachedTransform.forward = forward;
            } else {
                owner.CachedTransform.forward = Vector3.Lerp( owner.CachedTransform.forward, forward, Time.deltaTime * 10 );
            }
        }

        /// <summary>
        /// Same turning as UpdateForward, but only while aiming.
        /// </summary>
        protected void UpdateEvadeForward()
        {
            if( owner.IsAiming() == false ) return;
            UpdateForward();
        }

        /// <summary>
        /// Skipped while stiff, while a command is active or when not neutral. Otherwise it turns,
        /// moves or brakes, and then handles the reservation slot.
        /// </summary>
        protected virtual void UpdateNeutral()
        {
            if ( stiff > 0 ){
                return;
            }

            if ( curCommand != Command.None ){
                return;
            }

            if (!IsNeutral()){
                return;
            }

            UpdateForward();

            if (velocity == Vector3.zero){

                // Braking: speed decays by Lerp with t = deltaTime*20 until it reaches 0.1 or
                // less, then Stop zeroes it. Example: 2 at deltaTime 0.02 becomes 1.2 next frame.
                if (curSpeed > 0.1f){
                    curSpeed = Mathf.Lerp(curSpeed, 0, Time.deltaTime * 20);
                } else {
                    Stop();
                }

                runAniTo = Vector2.zero;
                curRunAni = Vector2.zero;

            }else{
                // Full run speed when not aiming, 0.8 of move speed when aiming.
                RunTo(velocity, 1f, 0.8f);
            }

            // An attack queued since the last update is applied here and its slot discarded. The
            // next update opens a fresh slot.
            StartCommand();

            if (reservedCmd != null && reservedCmd.command != Command.None)
            {
                EndCommand();
            }
        }

        protected override void StartCommand()
        {
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            // A slot is only created when none exists, so a pending reservation is never replaced
            // here. ClearCommand runs only when a new slot is made.
            if (reservedCmd == null)
            {
                reservedCmd = new ReservedCmd();
                ClearCommand();
            }
        }

        protected override void EndCommand()
        {
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            // Applies the queued direction and command, then frees the slot so the same attack is
            // not applied twice.
            if (reservedCmd != null)
            {
                ApplyCommand(reservedCmd.direction, reservedCmd.command);
                reservedCmd = null;
            }
        }

        protected override void ApplyCommand(Vector3 direction, Command cmd)
        {
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            // Only the two attack commands act here; every other command is ignored.
            switch (cmd)
            {
                case Command.Attack1:
                case Command.Attack2:
                    AttackTo(direction, cmd);
                    break;
            }
        }

		private void AttackTo(Vector3 dir, Command cmd)
		{
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            // Attacks need the stamina check with a zero amount to pass.
            if ( owner.Stamina.IsEnough(0f) == false)
            {
                return;
            }

            // Kept for SetCmdDirection, which turns the body to this direction.
            cmdDirection = dir;

            // From neutral, a successful back-attack attempt replaces the normal attack. Otherwise
            // the command becomes curCommand, which also stops UpdateNeutral until it is cleared.
            if ( IsNeutral() && owner.TryBackAttack() )
            {
                Back_Attack();
            }
            else
            {
                curCommand = cmd;
            }
		}

        /// <summary>
        /// Returns the locked target's flattened direction when there is one, else the input, else
        /// the current facing.
        /// </summary>
        protected Vector3 ReviseTarget(Vector3 vel)
        {
            Vector3 forward = vel;
            if (forward == Vector3.zero) forward = owner.CachedTransform.forward;

            if (owner.TargetController != null)
            {
                forward = owner.TargetController.CachedTransform.position - owner.CachedTransform.position;
                forward.y = 0;
                forward.Normalize();
            }

            return forward;
        }

        protected virtual void StartSkill()
        {
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            if (IsNeutral() == false)
            {
                return;
            }

            if ( IsSkilling() )
            {
                return;
            }

            if ( owner.Stamina.IsEnough( 0f ) == false)
            {
                return;
            }

            // Charging starts only with full rage. The count is set to -1 before playing Charge so
            // leaving it early adds nothing. Charge restarts from time 0.
            if (owner.Rage.IsFull())
            {
                SetChargeCount(-1);
                animator.Play(charge_State, 0, 0);
            }
        }

        protected override void StartCharge()
        {
            SetChargeCount(0);
        }

        protected override void AddCharge()
        {
            // Exits from Charge while not charging (-1) are ignored.
            if ( chargeCount < 0 ) return;
            SetChargeCount(chargeCount + 1);
            // Charging past the maximum fires on its own. For example, the exit that moves the
            // count from the maximum to one above it plays FireSkill.
            if ( chargeCount > Define.Max_SkillChargeCount )
            {
                FireSkill();
            }
        }

        protected virtual void FireSkill()
        {
            // A count of 0 or -1 returns without resetting or notifying the owner. Counts 1 to 3
            // play a skill. 4 and above play nothing but still end the charge and call
            // OnFireSkill.
            if (chargeCount < 1) return;
            switch (chargeCount)
            {
                case 1:
                    { animator.Play(skill1_State, 0, 0); }
                    break;
                case 2:
                    { animator.Play(skill2_State, 0, 0); }
                    break;
                case 3:
                    { animator.Play(skill3_State, 0, 0); }
                    break;
                case 4:
                    { }
                    break;
                default:
                    break;
            }
            SetChargeCount(-1);
            if ( owner != null )owner.OnFireSkill();
        }

        public override bool PlayGesture(int gesture_index)
		{
			// Asking for the gesture already playing returns false without replaying it. A
			// different index replaces the current one.
			if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == gesture_State)
			{
				if ( this.gesture == gesture_index )return false;
			}

			// Set before the base call so the "Gesture" parameter already carries the new index.
			gesture = gesture_index;
			return base.PlayGesture(gesture_index);
		}

		protected void StartGesture()
		{
			// Gestures clear commands and hide both weapons. StopGesture shows them again only
			// once, because it resets gesture to -1.
			ClearAll();
			HideWeapon("Both");
		}

		protected void StopGesture()
		{
			if (gesture < 0) return;
			gesture = -1;
			ShowWeapon("Both");
		}
        public override void  UsePortion()
        {
            if (owner.HP.IsAlive == false)
            {
                return;
            }

 		    if(IsNeutral() == false )
            {
                return;
            }

            // A potion already in progress is not restarted. Otherwise the state plays from time
            // 0.
            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == usePortion_State)
            {
                return;
            }

            animator.Play(usePortion_State, 0, 0);
        }

        public override void SetCommand( Vector3 vel, Command cmd)
        {
            // After at least one charge, only Skill1 does anything, and it fires the skill.
            // Movement and attacks are dropped, so velocity keeps its last value. With a count of
            // 0 or -1 commands are routed normally.
            if( chargeCount > 0 )
            {
                if( cmd == Command.Skill1 )
                    FireSkill();
            } else {
                switch (cmd)
                {
                    case Command.None:
                        velocity = Vector3.zero;
                        break;
                    case Command.Run:
                        velocity = vel;
                        break;
                    case Command.Attack1:
                    case Command.Attack2:
                        // Attack directions are turned toward the locked target before queueing.
                        ReserveCommand(ReviseTarget(vel), cmd);
                        break;
                    case Command.Skill1:
                        StartSkill();
                        break;
                    case Command.UsePortion:
                        UsePortion();
                        break;
                }
            }
        }

        public override void Die()
        {
            // Base death first, then motion, reservation, run blend and charge are cleared, with
            // the owner told the charge is -1.
            base.Die();
            Stop();
            velocity = Vector3.zero;
            reservedCmd = null;

            runAniTo = Vector2.zero;
            curRunAni = Vector2.zero;

            SetChargeCount(-1);
        }
        /// <summary>
        /// Seconds left during which UpdateNeutral and SetCmdDirection do nothing. Hits set 0.1 to
        /// 0.3, explosions 0.3 and Part_Attack 0.1.
        /// </summary>
        protected float stiff;
        /// <summary>
        /// When aiming, the flattened input is compared with the flattened forward and right axes
        /// to pick a strafe direction. Otherwise the forward run blend is set at once and the
        /// character runs at run speed. Input magnitude is not normalized for MoveTo, so it scales
        /// speed.
        /// </summary>
        protected void RunTo(Vector3 vel, float ratio_normal, float ratio_aim)
        {
            if (owner.IsAiming())
            {
                Vector3 forward = owner.CachedTransform.forward;
                forward.y = 0;
                forward.Normalize();

                Vector3 side = owner.CachedTransform.right;
                side.y = 0;
                side.Normalize();

                Vector3 velocity = vel;
                velocity.y = 0;
                velocity.Normalize();

                float d_forward = Vector3.Dot(velocity, forward);
                float d_side = Vector3.Dot(velocity, side);

                float angle = 0.5f;
                float angle_ = 1.0f - angle;

                // The threshold 0.5 is a 60-degree cone. Example: input 45 degrees right gives
                // d_forward 0.71, so forward. At 90 degrees d_forward is 0 and d_side is 1, so
                // right. Backward also cuts speed to 0.7.
                if (d_forward > angle)
                {
                    this.runAniTo = new Vector2(0, 1);
                }
                else if (d_forward < -angle)
                {
                    this.runAniTo = new Vector2(0, -1); vel *= 0.7f;
                }
                else if (d_side < -angle_)
                {
                    this.runAniTo = new Vector2(-1, 0);
                }
                else if (d_side > angle_)
                {
                    this.runAniTo = new Vector2(1, 0);
                }

                // If the flattened input is zero, no branch matches and the previous target is
                // kept.
                runAniTo.Normalize();

                MoveTo(vel * owner.CurMoveSpeed * ratio_aim);
            }
            else
            {
                runAniTo = new Vector2(0, 1);
                curRunAni = new Vector2(0, 1);

                MoveTo(vel * owner.CurRunSpeed * ratio_normal);
            }
        }

        protected void ReserveCommand(Vector3 dir, Command cmd)
        {
            // Without an open slot the attack is lost. A later attack before the next update
            // overwrites an earlier one.
            if (reservedCmd != null)
            {
                reservedCmd.direction = dir;
                reservedCmd.command = cmd;
            }
        }

        /// <summary>
        /// On entering Idle this clears commands and combos, zooms the camera out to 7, drops any
        /// queued attack and shows weapons. The next UpdateNeutral reopens the slot.
        /// </summary>
        public override void OnNeutralIn()
        {
            ClearCommand();
            ClearCombo();
            owner.ZoomOutCamera(7.0f);

            reservedCmd = null;
            ShowWeapon("Both");
        }

        /// <summary>
        /// After the base handling, a guard reaction shows weapons, drops the queued attack and
        /// cancels charging.
        /// </summary>
        protected override void OnAnimatorTransitionIn()
        {
            base.OnAnimatorTransitionIn();

            ShowWeapon("Both");
            reservedCmd = null;
            SetChargeCount(-1);
        }

        protected void SetCmdDirection() 
        {
            // While stiff this returns without turning or stopping.
            if (stiff > 0)
            {
                return;
            }

            if (cmdDirection != Vector3.zero)
            { 
                owner.CachedTransform.forward = cmdDirection;
            }

            Stop();
        }

        public override float GetRelax()
        {
            // Part and fatal attacks report full relax, 1.0; other states defer to the base.
            var state = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            if( state == partAttack_State || state == fatalAttack1_State || state == fatalAttack2_State )
            {
                return 1.0f;
            }

            return base.GetRelax();
        }
        public override bool IsUntouchable()
        {
            var state = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            // Encounter, revive, back attack, part attack and both fatal attacks cannot be hit;
            // other states defer to the base.
            if( state == encounter_State || state == revive_State || state == backAttack_State || state == partAttack_State || state == fatalAttack1_State || state == fatalAttack2_State )
            {
                return true;
            }
            return base.IsUntouchable();
        }

        public override bool IsKnockdown()
        {
            // The heaviest hit reaction, hit3, counts as a knockdown.
            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == hit3_State)
                return true;
            return base.IsKnockdown();
        }
		public override bool IsStiffen()
		{
			// Skills and Charge, the two strongest guards and praying all count as stiff.
			if (IsSkilling()) return true;

           	var state = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			if (state == defense3_State || state == defense4_State || state == pray_State ) return true;

			return base.IsStiffen();
		}
		/// <summary>
		/// A guard state counts as playing if the animator is in the same state, or in defense4,
		/// which covers every level. Defense2 and 3 also cover weaker levels, so only a stronger
		/// guard can interrupt them.
		/// </summary>
		public bool IsDefensing(int defense_state)
		{
			var state = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;

			if( state == defense_state ) return true;

			// Defense1 covers no other level: any request other than defense1 itself ends at the
			// final false.
			if( state == defense1_State )
			{
				if( defense_state == defense2_State || defense_state == defense3_State || defense_state == defense4_State )
				{
					return false;
				}
			}
			else if( state == defense2_State )
			{
				// Example: in defense2, a defense1 request returns true and is not replayed, while
				// a defense3 request returns false and interrupts.
				if( defense_state == defense3_State || defense_state == defense4_State )
				{
					return false;
				}
				return true;
			}
			else if( state == defense3_State )
			{
				if( defense_state == defense4_State )
				{
					return false;
				}
				return true;
			}
			else if( state == defense4_State )
			{
				return true;
			}

			return false;
		}
		public override void Groggy()
		{
            // Only proceeds when HP is not alive.
            if (owner.HP.IsAlive)
            {
                return;
            }

            // The integer Range excludes its upper bound, so it gives 1 or 2, and each fatal
            // animation is equally likely.
            int rand = UnityEngine.Random.Range(1, 3);
            if (rand == 1)
            {
                animator.Play(fatal1_State,0);
            }
            else
            {
                animator.Play(fatal2_State, 0);
            }
		}

        /// <summary>
        /// Runs when Fatal1 is entered; skipped without a Status.
        /// </summary>
        private void ShowHeadBrakablePart()
        {
            if ( owner.Status != null )
            owner.Status.ShowBreakablePart(BodyParts.Head);
        }

        /// <summary>
        /// Runs when Fatal2 is entered; skipped without a Status.
        /// </summary>
        private void ShowChestBreakablePart()
        {
            if (owner.Status != null)
            owner.Status.ShowBreakablePart(BodyParts.Chest);
        }

        public override void Part_Hold(BreakablePart breakable_part)
        {
            // Head and Chest pick a hold state. Other parts play nothing, but ClearAll still runs.
            switch (breakable_part.part)
            {
                case BodyParts.Head:
                    animator.Play(fatalHold1_State, 0);
                    break;
                case BodyParts.Chest:
                    animator.Play(fatalHold2_State, 0);
                    break;
            }
            ClearAll();
        }
        public override void Part_Hit(BreakablePart breakable_part)
        {
            // Hit reactions restart from time 0, so repeated hits replay the animation. Parts
            // other than head and chest play nothing.
            switch (breakable_part.part)
            {
                case BodyParts.Head:
                    animator.Play(fatalHit1_State, 0,0);
                    break;
                case BodyParts.Chest:
                    animator.Play(fatalHit2_State, 0,0);
                    break;
            }
        }

        public override void Fatal_Attack(BreakablePart breakable_part)
        {
            // Head and Chest pick their fatal attack from time 0; other parts play nothing.
            switch (breakable_part.part)
            {
                case BodyParts.Head:
                    animator.Play(fatalAttack1_State, 0, 0);
                    break;
                case BodyParts.Chest:
                    animator.Play(fatalAttack2_State, 0, 0);
                    break;
            }
        }
        public override void Part_Attack()
        {
            animator.Play(partAttack_State, 0);
            // Sets a brief stiff so neutral updates wait before resuming.
            stiff = 0.1f;
        }
		public override void Revive()
		{
            // Revive plays only while HP is alive.
            if (owner.HP.IsAlive == false)
            {
                return;
            }
			animator.Play(revive_State, 0);
		}

        public override void Falling()
        {
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            // An ongoing fall is not restarted.
            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == falling_State)
            {
                return;
            }

            animator.Play(falling_State, 0);
        }

        public override bool IsFalling()
        {
            // Reports false when dead, even if the animator is in the falling state.
            if (owner.HP.IsAlive == false)
            {
                return false;
            }

            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == falling_State)
            {
                return true;
            }

            return false;
        }

        protected virtual bool IsSkilling()
        {
            if (owner.HP.IsAlive == false)
            {
                return false;
            }

            var state = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            // Charge counts as skilling, which blocks StartSkill and makes IsStiffen true.
            if ( state == skill1_State || state == skill2_State || state == skill3_State || state == charge_State )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the amount to the owner when one is set.
        /// </summary>
        protected override void ResumeStamina(int resume)
        {
            if (owner != null)
            {
                owner.ResumeStamina(resume);
            }
        }

        protected override void MoveTo(Vector3 move)
        {
            base.MoveTo(move);

            // "Speed" reads 1 while aiming and 2 while running; Stop sets it to 0.
            if (owner.IsAiming())
            {
                curSpeed = 1.0f;
            }
            else
            {
                curSpeed = 2.0f;
            }
        }

        protected override void Stop()
        {
            base.Stop();

            curSpeed = 0.0f;
        }

        /// <summary>
        /// Priority: back attack, then explosion, then a guarded hit, then an ordinary hit by
        /// hit_step. Any reaction shows both weapons. A reaction that reaches the final Play also
        /// zeroes velocity.
        /// </summary>
        public override void Hit(Affect_Damage affect, int hit_step, bool back_attack)
        {
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            ShowWeapon("Both");

            int attack_state = 0;
            if (back_attack)
            {
                attack_state = backHit_State;
            }
            else if( affect.GetAffectType() == AffectType.Explosion )
            {
                attack_state = explode_State;
                // Explosions stiffen for 0.3 s and turn the body to the hit direction when one is
                // given.
                stiff = 0.3f;

                Vector3 hit_dir = affect.GetHitDirection();
                if( hit_dir != Vector3.zero )
                {
                    owner.CachedTransform.forward = hit_dir;
                }
            }
            else if (affect.IsGuarded())
            {
				int guard_level = affect.GetGuardLevel();

				// A guard level of 0 or less restarts defense0 and returns at once, leaving
				// velocity and stiff unchanged.
				if( guard_level <= 0)
				{
					animator.Play(defense0_State, 0, 0);
					return;
				}
				else if( guard_level == 1)
				{
					attack_state = defense1_State;
				}
				else if( guard_level == 2)
				{
					attack_state = defense2_State;

					Vector3 hit_dir = affect.GetHitDirection();
					if( hit_dir != Vector3.zero )
					{
						owner.CachedTransform.forward = hit_dir;
					}
				}
				else if( 3 <= guard_level && guard_level <= 9)
				{
					attack_state = defense3_State;

					Vector3 hit_dir = affect.GetHitDirection();
					if( hit_dir != Vector3.zero )
					{
						owner.CachedTransform.forward = hit_dir;
					}
				}
				else
				{
					attack_state = defense4_State;

					Vector3 hit_dir = affect.GetHitDirection();
					if( hit_dir != Vector3.zero )
					{
						owner.CachedTransform.forward = hit_dir;
					}
				}

				// Example: level 5 while in defense4 asks for defense3, and IsDefensing returns
				// true, so nothing is replayed.
				if( IsDefensing(attack_state))
				{
					return;
				}
			}
            else
            {
                // Ordinary hits with step 0 or less are ignored. Steps 1, 2 and 3 or more set
                // stiff to 0.1, 0.2 and 0.3.
                if (hit_step <= 0)
                {
                    return;
                }

                if (hit_step == 1)
                {
                    attack_state = hit1_State;
                    stiff = 0.1f;
                }
                else if (hit_step == 2)
                {
                    attack_state = hit2_State;
                    stiff = 0.2f;

					Vector3 hit_dir = affect.GetHitDirection();
                    if (hit_dir != Vector3.zero)
                    {
                        owner.CachedTransform.forward = hit_dir;
                    }
                }
                else if (hit_step >= 3)
                {
                    attack_state = hit3_State;
                    stiff = 0.3f;

					Vector3 hit_dir = affect.GetHitDirection();
                    if (hit_dir != Vector3.zero)
                    {
                        owner.CachedTransform.forward = hit_dir;
                    }
                }

                // stiff is already set even when the current hit animation is kept.
                if (IsHitting(attack_state))
                {
                    return;
                }
            }

            if (attack_state != 0)
            {
                animator.Play(attack_state, 0);
                velocity = Vector3.zero;
            }
    	}

        /// <summary>
        /// Empty override: this class registers nothing for this hook.
        /// </summary>
        protected override void SetTransitionEvents()
        {
        }

        /// <summary>
        /// Used by Reset. It returns the character to input control with animator commands, combos,
        /// motion, run blend, reservation and charge all cleared.
        /// </summary>
        public void SetManualPlay()
        {
            ClearAll();

            ClearCombo();
            velocity = Vector3.zero;
            curSpeed = 0;
            reservedCmd = null;

            runAniTo = Vector2.zero;
            curRunAni = Vector2.zero;

            SetChargeCount(-1);
        }

        /// <summary>
        /// Every charge change goes through here so the owner sees each value, including -1.
        /// </summary>
        protected void SetChargeCount(int charge_count)
        {
            chargeCount = charge_count;
            if(owner != null)
            {
                owner.OnChargeSkill(chargeCount);
            }
        }

        protected void StartCombo(Command cmd)
        {
            SetCombo(ComboType.Start, cmd);
        }

        protected void EndCombo(Command cmd)
        {
            SetCombo(ComboType.End, cmd);
        }

        protected void MidCombo(Command cmd)
        {
            SetCombo(ComboType.Mid, cmd);
        }

		/// <summary>
		/// When dead, combos are cleared instead of set. Otherwise the owner receives the combo
		/// with false as its third argument.
		/// </summary>
		protected virtual void SetCombo( ComboType combo_type, Command cmd)
        {
            if (owner.HP.IsAlive == false)
            {
                ClearCombo();
                return;
            }


            if ( owner != null ) owner.SetCombo(combo_type, cmd, false );
        }

        public void ClearCombo()
        {
            if ( owner != null ) owner.ClearCombo();
        }

        public override void Pray()
        {
            if (owner.HP.IsAlive == false)
            {
                return;
            }

            // Effects are stopped before praying. The Pray state then hides weapons through
            // StartGesture and counts as stiff.
            StopAllEffects();

			animator.Play(pray_State, 0, 0);
        }

        public override void StopAllEffects()
        {
            base.StopAllEffects();

			// Each weapon that exists gets its grade effect set to -1. ClearDummyChild runs
			// afterwards.
			if (weapon_L != null)
			{
				Util.SetWeaponGradeEffect(weapon_L, -1);
			}

			if (weapon_R != null)
			{
				Util.SetWeaponGradeEffect(weapon_R, -1);
			}

			ClearDummyChild();
        }
    }
}
