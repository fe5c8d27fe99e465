/*
 * Animation logic shared by comrade characters, built on MonsterAnimation. It caches full-path
 * state hashes and answers the owner's state queries (guarding, untouchable, knockdown, stiff)
 * from the current layer-0 animator state. It also gates skill and potion commands behind owner
 * cooldowns, picks hit and defense reactions from incoming damage, and drives the fatal sequence
 * that exposes and then attacks a breakable head or chest part. Weapon subclasses set itemType in
 * Awake and call base.SetTransitionEvents before adding their own states.
 */
using UnityEngine;

namespace Ire
{
    public class ComradeAnimation : MonsterAnimation
    {
        /// <summary>
        /// Every hash is compared against fullPathHash, so each string must be the full path
        /// including the layer and any sub-state machine such as Defense. A renamed animator state
        /// simply stops matching.
        /// </summary>
        protected int fatal1_State = Animator.StringToHash("Base Layer.StartFatal1");
        protected int fatal2_State = Animator.StringToHash("Base Layer.StartFatal2");

        protected int fatalHold1_State = Animator.StringToHash("Base Layer.Fatal_Hold1");
        protected int fatalHit1_State = Animator.StringToHash("Base Layer.Fatal_Hit1");

        protected int fatalHold2_State = Animator.StringToHash("Base Layer.Fatal_Hold2");
        protected int fatalHit2_State = Animator.StringToHash("Base Layer.Fatal_Hit2");

        protected int fatalAttack1_State = Animator.StringToHash("Base Layer.Fatal_Attack1");
        protected int fatalAttack2_State = Animator.StringToHash("Base Layer.Fatal_Attack2");

        protected int guardIdle_State = Animator.StringToHash("Base Layer.GuardIdle");
        protected int guardRun_State = Animator.StringToHash("Base Layer.GuardRun");
        protected int defense0_State = Animator.StringToHash("Base Layer.Defense.Defense0");
        protected int defense1_State = Animator.StringToHash("Base Layer.Defense.Defense1");
        protected int defense2_State = Animator.StringToHash("Base Layer.Defense.Defense2");
        protected int defense3_State = Animator.StringToHash("Base Layer.Defense.Defense3");
        protected int defense4_State = Animator.StringToHash("Base Layer.Defense.Defense4");

        public ComradeAnimation() : base()
        {

        }

        #region Guard
        /// <summary>
        /// Guarding covers GuardIdle, GuardRun and Defense0 only; the heavier Defense1 to Defense4
        /// reactions do not count.
        /// </summary>
        public override bool IsGuarding()
        {
            AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);

            if (current_state.fullPathHash == guardIdle_State || current_state.fullPathHash == guardRun_State || current_state.fullPathHash == defense0_State)
                return true;

            return false;
        }
        #endregion
        protected override void SetTransitionEvents()
        {
            // The two-name indexer applies the same registration to both states, here the hold and
            // hit state of each fatal part.
            states["Base Layer.Fatal_Hold1", "Base Layer.Fatal_Hit1"].TransitionIn(ClearAll);
            states["Base Layer.Fatal_Hold2", "Base Layer.Fatal_Hit2"].TransitionIn(ClearAll);

            states["Base Layer.StartFatal1"].TransitionIn(ClearAll);
            // Entering Fatal1 exposes the head breakable part and entering Fatal2 exposes the
            // chest, through owner.Status when it is set.
            states["Base Layer.Fatal1"].TransitionIn(ClearAll).TransitionIn(ShowHeadBrakablePart);

            states["Base Layer.StartFatal2"].TransitionIn(ClearAll);
            states["Base Layer.Fatal2"].TransitionIn(ClearAll).TransitionIn(ShowChestBreakablePart);

            states["Base Layer.Part_Attack"].TransitionIn(ClearAll);

            states["Base Layer.Fatal_Attack1"].TransitionIn(ClearAll);
            states["Base Layer.Fatal_Attack2"].TransitionIn(ClearAll);

            
            states["Base Layer.Attack.Evade_Attack"].TransitionIn(ClearAll).At(0.5f, ApplyAICommand);

            // Defense reactions are cleared on entry and again through Finally.
            states["Base Layer.Defense.Defense0", "Base Layer.Defense.Defense1", "Base Layer.Defense.Defense2", "Base Layer.Defense.Defense3", "Base Layer.Defense.Defense4"].TransitionIn(ClearAll).Finally(ClearAll);

            // Idle entry raises OnIdle with the state path when a listener is attached.
            states["Base Layer.Idle"].TransitionIn(() => {
                if(OnIdle != null)
                {
                    OnIdle("Base Layer.Idle");
                }
            });
        }
        
        #region Command
        public override void SetCommand(Vector3 vel, Command cmd)
        {
            // Commands from Usep1 to Usep5 (by enum order) must first start a cooldown through
            // owner.StartSkillCoolTime: 7.5 for a Tachi Skill1 and 30 for the rest. If that
            // returns false, the command is dropped. Other commands go straight to base.
            if ((Command.Usep1 <= cmd && cmd <= Command.Usep5))
            {
                if (itemType == ItemType.Tachi && cmd == Command.Skill1)
                {
                    if (!owner.StartSkillCoolTime(cmd, 7.5f))
                        return;
                }

                else if(!owner.StartSkillCoolTime(cmd, 30.0f))
                    return;
            }

            base.SetCommand(vel, cmd);
        }
        #endregion

        #region Gesture

        public override bool PlayGesture(int gesture_index)
        {
            // Gesture is set before the base call, and StopGesture resets it to -1.
            animator.SetFloat("Gesture", gesture_index);
            return base.PlayGesture(gesture_index);
        }

        protected void StopGesture()
        {
            animator.SetFloat("Gesture", -1.0f);
            ShowWeapon(HardCodingEventName.Both);
        }

        public override void OnNeutralIn()
        {
            base.OnNeutralIn();
            // Both weapons are shown again after neutral entry and after every transition, as well
            // as in StopGesture and at the start of Hit.
            ShowWeapon(HardCodingEventName.Both);
        }

        protected override void OnAnimatorTransitionIn()
        {
            base.OnAnimatorTransitionIn();
            ShowWeapon(HardCodingEventName.Both);
        }
        #endregion

        public override void Groggy()
        {
            // The fatal start states play only once the owner's HP is no longer alive; while the
            // owner is alive the call does nothing.
            if(owner.HP.IsAlive)
                return;

            // Random.Range with ints excludes the max, so i is 1 or 2, giving an even pick between
            // StartFatal1 and StartFatal2.
            int i = Random.Range(1, 3);
            if (i == 1)
                animator.Play(fatal1_State, 0);
            else
                animator.Play(fatal2_State, 0);
        }

        private void ShowHeadBrakablePart()
        {
            if (owner.Status != null)
                owner.Status.ShowBreakablePart(BodyParts.Head);
        }

        private void ShowChestBreakablePart()
        {
            if (owner.Status != null)
                owner.Status.ShowBreakablePart(BodyParts.Chest);
        }

        #region Part Attack By Fatal
        public override void Part_Hold(BreakablePart breakable_part)
        {
            // Head maps to the state set ending in 1 and Chest to the set ending in 2. Any other
            // part plays nothing, but ClearAll still runs afterwards.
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
            switch (breakable_part.part)
            {
            case BodyParts.Head:
                // Normalized time 0 restarts the hit clip, so successive hits replay it even while
                // already in that state.
                animator.Play(fatalHit1_State, 0, 0.0f);
                break;

            case BodyParts.Chest:
                animator.Play(fatalHit2_State, 0, 0.0f);
                break;
            }
        }

        public override void Fatal_Attack(BreakablePart breakable_part)
        {
            switch (breakable_part.part)
            {
            case BodyParts.Head:
                animator.Play(fatalAttack1_State, 0);
                break;

            case BodyParts.Chest:
                animator.Play(fatalAttack2_State, 0);
                break;
            }
        }
        #endregion

        public override float GetRelax()
        {
            AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);
            // Fatal attacks give a relax time of 1.0; other states defer to MonsterAnimation.
            if(current_state.fullPathHash == fatalAttack1_State || current_state.fullPathHash == fatalAttack2_State)
            {
                return 1.0f;
            }

            return base.GetRelax();
        }

        #region ICharacter                
        public override bool IsUntouchable()
        {
            AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);
            // The comrade is untouchable during encounter, back attack and both fatal attacks, in
            // addition to whatever base reports.
            if (current_state.fullPathHash == encounter_State || current_state.fullPathHash == backAttack_State 
                || current_state.fullPathHash == fatalAttack1_State || current_state.fullPathHash == fatalAttack2_State)
                return true;

            return base.IsUntouchable();
        }

        public override bool IsKnockdown()
        {
            AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);
            // Hit3, used for hit steps of 3 and above, counts as knockdown.
            if(current_state.fullPathHash == hit3_State)
            {
                return true;
            }

            return base.IsKnockdown();
        }

        public override bool IsStiffen()
        {
            // Skill states and the heavy Defense3 and Defense4 reactions make the comrade stiff.
            if (IsSkilling())
                return true;

            AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);
            if(current_state.fullPathHash == defense3_State || current_state.fullPathHash == defense4_State)
            {
                return true;
            }
            
            return base.IsStiffen();
        }

        protected virtual bool IsSkilling()
        {
            // A dead owner is never skilling, whatever state the animator is in.
            if (!owner.HP.IsAlive)
                return false;

            AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);
            if(current_state.fullPathHash == skill1_State || current_state.fullPathHash == skill2_State || current_state.fullPathHash == skill3_State || current_state.fullPathHash == charge_State)
            {
                return true;
            }

            return false;
        }

        protected override void ResumeStamina(int resume)
        {
            // Stamina resumption is forwarded to the owner and dropped when there is none.
            if (owner != null)
            {
                owner.ResumeStamina(resume);
            }
        }
        #endregion

        #region Hit
        public override void Hit(Affect_Damage affect, int hit_step, bool back_attack)
        {
            if (!owner.HP.IsAlive)
                return;

            ShowWeapon(HardCodingEventName.Both);
            // A state of 0 means no reaction. The checks run in order: back attack first, then
            // explosion, then a guarded hit, then a plain hit.
            int state = 0;

            // 방어하고 있을 때는 기존 행동을 실행하지 않음.
            if (back_attack)
            {
                state = backHit_State;
            }

            else
            {
                // When the hit direction is non-zero, the comrade turns to face it for explosions,
                // guard levels 2 and up, and hit steps 2 and up. Level 1 and step 1 keep the
                // current facing.
                Vector3 direction = affect.GetHitDirection();
                
                if(affect.GetAffectType() == AffectType.Explosion)
                {
                    state = explode_State;
                    if(direction != Vector3.zero)
                        owner.CachedTransform.forward = direction;
                }

                else if (affect.IsGuarded())
                {
                    int guard_level = affect.GetGuardLevel();
                    // 0단계는 가드로 취급하지 않으므로 return.
                    if(guard_level <= 0)
                    {
                        // Defense0 is restarted from time 0, and the IsDefensing check is skipped.
                        animator.Play(defense0_State, 0, 0.0f);
                        return;
                    }

                    else if(guard_level == 1)
                    {
                        state = defense1_State;
                    }

                    else if(guard_level == 2)
                    {
                        state = defense2_State;
                        if(direction != Vector3.zero)
                            owner.CachedTransform.forward = direction;
                    }

                    else if(3 <= guard_level && guard_level <= 9)
                    {
                        // Example: guard level 5 picks Defense3, and any level of 10 or more picks
                        // Defense4.
                        state = defense3_State;
                        if(direction != Vector3.zero)
                            owner.CachedTransform.forward = direction;
                    }

                    else
                    {
                        state = defense4_State;
                        if(direction != Vector3.zero)
                            owner.CachedTransform.forward = direction;
                    }
			
                    // When IsDefensing returns true, the current defense animation keeps playing
                    // instead of being replaced.
                    if(IsDefensing(state))
                        return;
                }

                else 
                {
                    // A hit step of 0 or less gives no reaction at all.
                    if (hit_step <= 0)
                        return;

                    if (hit_step == 1)
                    {
                        state = hit1_State;
                    }

                    else if (hit_step == 2)
                    {
                        state = hit2_State;
                        if(direction != Vector3.zero)
                            owner.CachedTransform.forward = direction;
                    }

                    else if (hit_step >= 3)
                    {
                        state = hit3_State;
                        if(direction != Vector3.zero)
                            owner.CachedTransform.forward = direction;
                    }

                    // IsHitting comes from the base class; when it is true, the running hit
                    // animation is left alone.
                    if (IsHitting(state))
                        return;
                }
                
                
            }

            if (state != 0)
            {
                animator.Play(state, 0);
            }
        }

        /// <summary>
        /// 방어 상태가 바뀌어야 하는지 check
        /// </summary>
        /// <param name="defense_state"></param>
        /// <returns></returns>
        public virtual bool IsDefensing(int defense_state)
        {
            // Returns true to keep the current state and false to play defense_state. The same
            // state is kept. From Defense1 every other level switches. From Defense2 a level-1
            // reaction is ignored, while Defense3 and Defense4 switch. From Defense3 every
            // reaction is ignored, and from any other state it switches. Example: in Defense2 a
            // level-1 hit returns true and Defense2 keeps playing.
            AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
            // 같은 방어 행동이면 return
            if(state.fullPathHash == defense_state)
            {
                return true;
            }

            if(state.fullPathHash == defense1_State)
            {
                if(defense_state == defense2_State || defense_state == defense3_State)
                {
                    return false;
                }
            }

            else if(state.fullPathHash == defense2_State)
            {
                if(defense_state == defense3_State)
                {
                    return false;
                }

                if(defense_state == defense1_State)
                {
                    return true;
                }
            }

            else if(state.fullPathHash == defense3_State)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
