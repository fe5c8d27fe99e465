/*
 * Evaluates one numeric condition about an AI controller. CanExecute picks a quantity by Needs
 * (distances, angles, health, status, game state and more), turns it into a float, and
 * CompareValue tests that float against Value using the Compare operator. Yes/no facts are encoded
 * as 1 or 0, so they are tested with EQUAL 1. BM_NeedsBase builds the instances and passes itself
 * as parent so TRUE_COUNT can read its counter. The constructor needs a live controller because it
 * reads the animator and the character animation at once.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
	using UnityEngine;
	using System;
    using System.Linq;

    public class BM_Determine
    {
		
		/// <summary>
		/// The constructor copies these from the owning task's slot, so later edits to that slot do
		/// not reach this instance.
		/// </summary>
		public NeedsNumeric Needs;
		public NeedsCompare Compare;
		public float Value;
        
		protected Ire.AIController aiController;
		protected BM_NeedsBase parent;
		protected DateTime coolTimeTimer = DateTime.Now.AddMinutes(-60);
		
		protected Animator animator;
		/// <summary>
		/// True only when the character animation is a guard monster animation or carries a lance;
		/// MY_STANCE reads the animator's Stance parameter only then and reports 0 otherwise.
		/// </summary>
		protected bool hasStance;
		
		public BM_Determine()
		{

		}

		public BM_Determine(BM_NeedsBase _parent, Ire.AIController _aiController, NeedsNumeric needs, NeedsCompare compare, float value)
		{
			parent = _parent;
			
			Needs = needs;
			Compare = compare;
			Value = value;

			aiController = _aiController;

			// Both lookups dereference aiController, so this constructor throws for a null
			// controller; the parameterless constructor leaves every reference null.
			animator = aiController.behaviorTree.animator;
			Ire.CharacterAnimation characterAnim = aiController.CharacterAnimation;
			if ( null != characterAnim )
			{
				if ( characterAnim is Ire.GuardMonsterAnimation || characterAnim.itemType == ItemType.Lance)
				{
					hasStance = true;
				}
			}
		}

		/// <summary>
		/// Uniform float from Unity's generator with both ends inclusive, shared by RANDOM_FLOAT_1
		/// and BM_Random.
		/// </summary>
		public static float GetRnd()
		{
			return UnityEngine.Random.Range(0f, 1f);
		}

		private BM_BehaviorTree _behaviorTree;
		/// <summary>
		/// Looked up on the controller's GameObject on first use and cached; if the component is
		/// absent the field stays null and the lookup repeats on every access.
		/// </summary>
		private BM_BehaviorTree behaviorTree
		{
			get
			{
				if ( _behaviorTree == null ) _behaviorTree = aiController.GetComponent<BM_BehaviorTree>();
				return _behaviorTree;
			}
		}
		/// <summary>
		/// When a needed target is missing, each case either returns false outright or feeds a
		/// fallback of 0 into CompareValue. With no target, a test such as EQUAL 0 can therefore
		/// still pass for FOUND_TARGET, PLAYER_DISTANCE, TARGET_LEVEL, TARGET_STATUS,
		/// TARGET_IS_TARGET_ME, TARGET_IS_BOSS and TARGET_MON_INDEX. Needs with no case here,
		/// LOOP_COUNT among them, return true; BM_NeedsBase tests LOOP_COUNT itself.
		/// </summary>
		public bool CanExecute()
		{
			Ire.GameMgr gameMgr = behaviorTree.GM;
            
			switch (Needs)
			{
				case NeedsNumeric.NONE:
					{
						return true;
					}
				case NeedsNumeric.TARGET_DISTANCE:
					{
						return CompareValue(aiController.GetTargetDistance());
					}
				case NeedsNumeric.TARGET_ANGLE:
					{
						if(aiController.TargetController == null){
							return false;
						}
						
						var dir = aiController.TargetController.CachedTransform.position - aiController.CachedTransform.position;
						var angle = behaviorTree.ConstAngle(aiController.CachedTransform.forward, dir);
						
						return CompareValue(angle);
					}
				case NeedsNumeric.TARGET_ANGLE_ABS:
					{
						if(aiController.TargetController == null){
							return false;
						}
						
						var dir = aiController.TargetController.CachedTransform.position - aiController.CachedTransform.position;
						var angle = behaviorTree.ABSAngle(aiController.CachedTransform.forward, dir);
						
						// The absolute angle is doubled before comparison, so if ABSAngle gives 45
						// the test sees 90; Value must be set on that doubled scale.
						return CompareValue(angle * 2.0f);
					}
				case NeedsNumeric.MY_ANGLE_FROM_TARGET_ABS:
					{
						if(aiController.TargetController == null){
							return false;
						}
						
						// The direction runs from the target to this controller and is measured
						// against the target's facing, so this asks where this controller stands
						// relative to where the target looks.
						var dir = aiController.CachedTransform.position - aiController.TargetController.CachedTransform.position;
						var angle = behaviorTree.ABSAngle(aiController.TargetController.CachedTransform.forward, dir);
						
						return CompareValue(angle * 2.0f);
					}
				case NeedsNumeric.MY_ANGLE_FROM_PLAYER_ABS:
					{
						if(aiController.GetLocalPlayer() == null){
							return false;
						}
						
						var dir = (aiController.CachedTransform.position - aiController.GetLocalPlayer().CachedTransform.position).normalized;
						var angle = behaviorTree.ABSAngle(aiController.GetLocalPlayer().CachedTransform.forward, dir);
						
						return CompareValue(angle * 2.0f);
					}
				case NeedsNumeric.MY_HP:
					{
						return CompareValue(aiController.HP.health);
					}
				case NeedsNumeric.TARGET_HP:
					{
						if(aiController.TargetController == null){
							return false;
						}
						
						return CompareValue(aiController.TargetController.HP.health);
					}
				case NeedsNumeric.MY_HP_PER:
					{
						// A health of zero or less reads as 0 percent instead of being divided.
						var hp_per = aiController.HP.health <= 0 ? 0 : aiController.HP.health / aiController.HP.maxHealth * 100;
						return CompareValue(hp_per);
					}
				case NeedsNumeric.TARGET_HP_PER:
					{
						if(aiController.TargetController == null){
							return false;
						}
						
						return CompareValue(aiController.TargetController.HP.health / aiController.TargetController.HP.maxHealth * 100);
					}
				case NeedsNumeric.RANDOM_FLOAT_1:
					{
						// A fresh roll on every evaluation, so with LESS and Value 0.3 the check
						// passes on roughly three calls in ten.
						var rand = GetRnd();
						return CompareValue(rand);
					}
				case NeedsNumeric.AM_I_FRIEND:
					{
						return CompareValue(aiController.TeamType == TeamType.Blue ? 1 : 0);
					}
				case NeedsNumeric.FOUND_TARGET:
					{
		                if (aiController.TargetController == null)
		                {
		                    return CompareValue(0f);
		                }
						
						// With a target present the value is 1 only when it lies within
						// DetectDistance, so a target beyond that range reads as 0, the same as
						// having no target.
						var dist = aiController.GetTargetDistance();
						var value = dist <= aiController.DetectDistance ? 1 : 0;
						return CompareValue(value);
					}
				case NeedsNumeric.PLAYER_DISTANCE:
					{
		                if (aiController.GetLocalPlayer() == null)
		                {
		                    return CompareValue(0f);
		                }

						float distance = Ire.Util.GetDistanceBetweenController(aiController, aiController.GetLocalPlayer());
						
						return CompareValue(distance);
					}
				case NeedsNumeric.MY_LEVEL:
					{
						return CompareValue(aiController.Level);
					}
				case NeedsNumeric.TARGET_LEVEL:
					{
						return CompareValue(aiController.TargetController != null ? aiController.TargetController.Level : 0);
					}
				case NeedsNumeric.MY_STATUS:
					{
						var status = GetStatus(aiController);
						return CompareValue(status);
					}
				case NeedsNumeric.TARGET_STATUS:
					{
						var aiController1 = (aiController.TargetController as Ire.AIController);
						// A target that is not an AIController, or no target at all, reports
						// status 0, the same number as STATUS.NONE.
						var status = aiController1 != null ? GetStatus(aiController1) : 0;
						return CompareValue(status);
					}
				case NeedsNumeric.TARGET_IS_CHARACTER:
					{
						if ( aiController.TargetController != null )
						{
							var value = (aiController.TargetController != null) &&
								((aiController.TargetController is Ire.ComradeController)
									|| (aiController.TargetController is Ire.PlayerController)) ? 1 : 0;
							return CompareValue(value);
						}
						else
						{
							return false;
						}
					}
				case NeedsNumeric.MY_STANCE:
					{
						float stance = 0;
						if ( hasStance )
						{
							stance = animator.GetFloat("Stance");
						}
						
						return CompareValue(stance);
					}
				case NeedsNumeric.IS_GAME_END:
					{
						// This is 1 only while the game manager is in WaitEnd; GAME_PROCESS below
						// exposes the process's integer value for exact comparisons instead.
						var value = (gameMgr.CurProcess == Ire.GameMgr.GameProcess.WaitEnd) ? 1 : 0;
						return CompareValue(value);
					}
				case NeedsNumeric.GAME_PROCESS:
					{
						var value = (int)gameMgr.CurProcess;
						return CompareValue(value);
						
					}
				case NeedsNumeric.TRUE_COUNT:
					{
						return CompareValue(parent.TrueCount);
					}
				case NeedsNumeric.MY_STAMINA:
					{
						var value = aiController.Stamina.stamina;
						return CompareValue(value);
					}
				case NeedsNumeric.SKILL_ENABLE:
					{
						var skillReady = (behaviorTree.IsSkillReady ? 1 : 0);
						return CompareValue(skillReady);
					}
				case NeedsNumeric.NEAR_ENEMY_COUNT:
					{
						// Enemies within radius 10 are deduplicated by hash code, keeping the
						// first of each group, and only the enabled MonsterController entries are
						// counted. For example, five monster results holding one repeat and one
						// disabled monster give 3.
						var enemies = behaviorTree.SearchAllEnemies(10f)
							.GroupBy(x => x.GetHashCode()).Select(x => x.First()).ToList();
						var count = enemies.FindAll(x => x.enabled && x is Ire.MonsterController).Count;

						return CompareValue(count);
					}
				case NeedsNumeric.POTION_COUNT:
					{
						var value = gameMgr.Recovery;
						return CompareValue(value);
					}
				case NeedsNumeric.TARGET_DEFENSE_POWER:
					{
						if(aiController.TargetController == null){
							return false;
						}
						
						var defencePower = aiController.TargetController.GetDefensePower();

						return CompareValue(defencePower);
					}
				case NeedsNumeric.TARGET_ATTACK_POWER:
					{
						if(aiController.TargetController == null){
							return false;
						}
						
						var attackPower = aiController.TargetController.GetAttackPower();

						return CompareValue(attackPower);
					}
				case NeedsNumeric.TARGET_IS_TARGET_ME:
					{
						if(aiController.TargetController == null){
							return CompareValue(0);
						}
						
						var value = aiController.TargetController.TargetController == aiController ? 1 : 0;
						return CompareValue(value);
					}
				case NeedsNumeric.TARGET_IS_BOSS:
					{
						if(aiController.TargetController == null){
							return CompareValue(0);
						}
						
						var value = aiController.TargetController is Ire.BossController ? 1 : 0;
						return CompareValue(value);
					}
				case NeedsNumeric.TARGET_MON_INDEX:
					{
						// The index is read as decimal text with its last two digits dropped, so
						// 12345 compares as 123. An index shorter than three characters, or a
						// target that is not a MonsterController, gives 0.
						if(aiController.TargetController == null 
							|| !(aiController.TargetController is Ire.MonsterController) 
							|| (aiController.TargetController as Ire.MonsterController).MonsterIndex.ToString().Length < 3){
							return CompareValue(0);
						}
						var monIndex = (aiController.TargetController as Ire.MonsterController).MonsterIndex.ToString();
						
						return CompareValue(Convert.ToInt32(monIndex.Substring(0, monIndex.Length - 2)));
					}
				case NeedsNumeric.FATAL_TARGET:
					{
						var value = (behaviorTree.FatalTarget != null) ? 1 : 0;
						return CompareValue(value);
					}
				default:
					{
						return true;
					}
			}
		}

		/// <summary>
		/// Applies Compare as srcValue against Value; for example, BIGGER with Value 50 passes for
		/// 60 and fails for 50. EQUAL and NOT_EQUAL use exact float equality, and an unmatched
		/// Compare value returns false.
		/// </summary>
		public bool CompareValue(float srcValue)
		{
			switch (Compare)
			{
				case NeedsCompare.EQUAL:
					{
						return (srcValue == Value) ? true : false;
					}
				case NeedsCompare.LESS:
					{
						return (srcValue < Value) ? true : false;
					}
				case NeedsCompare.LESS_OR_EQUAL:
					{
						return (srcValue <= Value) ? true : false;
					}
				case NeedsCompare.BIGGER:
					{
						return (srcValue > Value) ? true : false;
					}
				case NeedsCompare.BIGGER_OR_EQUAL:
					{
						return (srcValue >= Value) ? true : false;
					}
				case NeedsCompare.NOT_EQUAL:
					{
						return (srcValue != Value) ? true : false;
					}
			}

			return false;
		}

		/// <summary>
		/// These are the numbers MY_STATUS and TARGET_STATUS compare against. NONE is 0, HIT_1
		/// through EXPLODE are 1 to 9, and IDLE through ENCOUNTER are 101 to 105, so GUARD is
		/// tested with Value 103.
		/// </summary>
		private enum STATUS
		{
			NONE = 0,
			HIT_1,
			HIT_2,
			HIT_3,
			STUN,
			USE_POTION,
			GROGGY,
			ATTACK,
			SKILL,
			EXPLODE,
			IDLE = 101,
			MOVE,
			GUARD,
			GAZE,
			ENCOUNTER,
		}

		/// <summary>
		/// Classifies the base layer's current state by its full path hash, and the first matching
		/// branch wins, so order matters. CharacterAnimation itself must be set; only a missing
		/// animator is handled, and it reports IDLE.
		/// </summary>
		private int GetStatus(Ire.AIController aiController)
		{
			var status = STATUS.NONE;

			if (aiController.CharacterAnimation.animator == null)
				return (int)STATUS.IDLE;

			var stateInfo = aiController.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0);
			
			// Speed and gazing are read from the controller whose status is being computed.
			var speed = aiController.CharacterAnimation.animator.GetFloat("Speed");
			var statusTree = aiController.GetComponent<BM_BehaviorTree>();
			// The idle state counts as IDLE only when Speed is exactly 0; idle with any speed
			// falls through to the gaze, move and attack checks further down.
			if (stateInfo.fullPathHash == BM_BehaviorTree.idle_State && speed == 0)
				status = STATUS.IDLE;
			else if (stateInfo.fullPathHash == BM_BehaviorTree.hit1_State)
				status = STATUS.HIT_1;
			else if (stateInfo.fullPathHash == BM_BehaviorTree.hit2_State)
				status = STATUS.HIT_2;
			else if (stateInfo.fullPathHash == BM_BehaviorTree.hit3_State)
				status = STATUS.HIT_3;
			else if (stateInfo.fullPathHash == BM_BehaviorTree.stunHash_state)
				status = STATUS.STUN;
			else if (stateInfo.fullPathHash == BM_BehaviorTree.Groggy2_State)
				status = STATUS.GROGGY;
			else if (stateInfo.fullPathHash ==  BM_BehaviorTree.usePortion_State)
				status = STATUS.USE_POTION;
			else if (stateInfo.fullPathHash ==  BM_BehaviorTree.skill1_state 
				|| stateInfo.fullPathHash ==  BM_BehaviorTree.skill2_state
				|| stateInfo.fullPathHash ==  BM_BehaviorTree.skill3_state
				|| stateInfo.fullPathHash ==  BM_BehaviorTree.skill4_state
				|| stateInfo.fullPathHash ==  BM_BehaviorTree.skill5_state
				|| stateInfo.fullPathHash ==  BM_BehaviorTree.skill6_state
				|| stateInfo.fullPathHash ==  BM_BehaviorTree.charge_state)
			{
				// Skill and charge states count as SKILL only during the first 30 percent of
				// normalized time; later in the clip the status stays NONE because the remaining
				// branches are skipped.
				if ( stateInfo.normalizedTime < 0.3f )
					status = STATUS.SKILL;
			}
			else if (stateInfo.fullPathHash ==  BM_BehaviorTree.explode_State)
				status = STATUS.EXPLODE;
			else if (stateInfo.fullPathHash ==  BM_BehaviorTree.guard_state)
				status = STATUS.GUARD;
			else if (statusTree != null && statusTree.IsGazing)
				status = STATUS.GAZE;
			else if (stateInfo.fullPathHash == BM_BehaviorTree.encounter_State)
				status = STATUS.ENCOUNTER;
			else if ( speed > 0 || aiController.Speed != Vector3.zero )
				status = STATUS.MOVE;
			else if ( stateInfo.normalizedTime < 0.3f )
				status = STATUS.ATTACK;

			// A still controller in an unrecognised state ends as ATTACK during the first 30
			// percent of its clip and as NONE after that.
			return (int)status;
		}
    }
}
