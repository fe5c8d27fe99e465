using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using Ire;

/// <summary>
/// The AI brain of a monster or comrade: the behavior tree on the character plus what its tasks ask
/// of the world (target search by hostility and distance, angles, neutral and movable checks, skill
/// cool-down) and the controller's hooks (damage, stun, death, hold and release).
/// The tree ticks only while IsPaused is false. pauseBehavior(true) pauses the running tasks
/// (OnPause(true)); pauseBehavior(false) and resumeBehavior(false) resume them where they were;
/// resumeBehavior(true) ends them and starts again from the root.
/// </summary>
public class BM_BehaviorTree : BehaviorTree
{
	// Animator states the tasks compare with (layer 0 full paths).
	public static int idle_State = Animator.StringToHash("Base Layer.Idle");
	public static int hit1_State = Animator.StringToHash("Base Layer.Hit.Hit1");
	public static int hit2_State = Animator.StringToHash("Base Layer.Hit.Hit2");
	public static int hit3_State = Animator.StringToHash("Base Layer.Hit.Hit3");
	public static int explode_State = Animator.StringToHash("Base Layer.Hit.Explode");
	public static int stunHash_state = Animator.StringToHash("Base Layer.Stun");
	public static int Groggy2_State = Animator.StringToHash("Base Layer.Groggy2");
	public static int usePortion_State = Animator.StringToHash("Base Layer.UsePortion");
	public static int skill1_state = Animator.StringToHash("Base Layer.Skill1");
	public static int skill2_state = Animator.StringToHash("Base Layer.Skill2");
	public static int skill3_state = Animator.StringToHash("Base Layer.Skill3");
	public static int skill4_state = Animator.StringToHash("Base Layer.Skill4");
	public static int skill5_state = Animator.StringToHash("Base Layer.Skill5");
	public static int skill6_state = Animator.StringToHash("Base Layer.Skill6");
	public static int charge_state = Animator.StringToHash("Base Layer.Charge");
	public static int guard_state = Animator.StringToHash("Base Layer.GuardIdle");
	public static int encounter_State = Animator.StringToHash("Base Layer.Encounter");

	public AIController aiController;
	public Animator animator;

	/// <summary>Raised by Reset with this tree as the argument.</summary>
	public event Action<object> OnBehaviorReset;

	private GameMgr gm;
	private float skillCoolTime;
	private float holdTime;

	public BM_BehaviorTree()
	{
		RestartWhenComplete = true;
	}

	public GameMgr GM
	{
		get
		{
			if (gm == null) gm = Util.GetGameManager();
			return gm;
		}
	}

	/// <summary>The target a comrade was told to finish (OnMakeFatal); cleared when the finisher ends.</summary>
	public MoveController FatalTarget { get; set; }

	public bool IsGazing { get; set; }

	/// <summary>False while the cool-down started by OnUseSkill runs.</summary>
	public bool IsSkillReady { get { return skillCoolTime <= 0f; } }

	public bool IsPaused { get; private set; }

	protected virtual void Awake()
	{
		Resolve();
	}

	private void Resolve()
	{
		if (aiController == null) aiController = GetComponent<AIController>();
		if (animator == null && aiController != null && aiController.CharacterAnimation != null)
			animator = aiController.CharacterAnimation.animator;
		if (animator == null) animator = GetComponentInChildren<Animator>();
	}

	protected override void Update()
	{
		float dt = Time.deltaTime;
		if (skillCoolTime > 0f) skillCoolTime -= dt;
		if (holdTime > 0f)
		{
			holdTime -= dt;
			if (holdTime <= 0f) resumeBehavior(true);
		}
		if (IsPaused) return;
		Resolve();
		if (aiController != null && aiController.HP != null && !aiController.HP.IsAlive) return;
		base.Update();
	}

	#region pause
	public void pauseBehavior(bool pause)
	{
		if (pause)
		{
			IsPaused = true;
			DisableBehavior(true);
		}
		else
		{
			resumeBehavior(false);
		}
	}

	public void resumeBehavior(bool restart)
	{
		IsPaused = false;
		holdTime = 0f;
		if (restart) DisableBehavior();
		EnableBehavior();
	}

	public void HoldAI()
	{
		pauseBehavior(true);
	}

	public void ResumeAI()
	{
		resumeBehavior(false);
	}

	/// <summary>Back to a fresh brain (spawn or respawn): no fatal target, skill ready, tree from the root.</summary>
	public void Reset()
	{
		FatalTarget = null;
		IsGazing = false;
		skillCoolTime = 0f;
		if (OnBehaviorReset != null) OnBehaviorReset(this);
		resumeBehavior(true);
	}
	#endregion

	#region controller hooks
	/// <summary>A heavy hit: the AI turns on an attacker when it has no target and re-plans from the root.</summary>
	public void OnDamage(Affect_Damage affect)
	{
		Resolve();
		if (aiController == null || aiController.HP == null || !aiController.HP.IsAlive) return;
		MoveController attacker = affect != null ? affect.Creator : null;
		if (aiController.TargetController == null && IsEnemy(attacker))
			aiController.SetTargetController(attacker);
		if (!IsPaused) resumeBehavior(true);
	}

	public void OnDie(Affect_Damage affect)
	{
		IsPaused = true;
		holdTime = 0f;
		FatalTarget = null;
		DisableBehavior();
	}

	/// <summary>Holds the AI for hold_time seconds, then starts it again from the root.</summary>
	public void OnStun(float hold_time)
	{
		pauseBehavior(true);
		holdTime = Mathf.Max(hold_time, 0.0001f);
	}

	/// <summary>Starts the skill cool-down; the callers pass seconds (7.5, 30).</summary>
	public void OnUseSkill(float time)
	{
		skillCoolTime = time;
	}

	public void OnEncounter()
	{
		resumeBehavior(true);
	}

	/// <summary>At a waiting point the AI holds until combat or an encounter resumes it.</summary>
	public void OnWaitStart()
	{
		pauseBehavior(true);
	}

	public void OnBack_Hold()
	{
		pauseBehavior(true);
	}

	public void OnBack_Release()
	{
		resumeBehavior(true);
	}
	#endregion

	#region queries
	/// <summary>Idle, Run, Gesture or Mission_Success on layer 0: the character can take a new action.</summary>
	public bool IsNeutral()
	{
		Resolve();
		if (aiController == null || aiController.HP == null || !aiController.HP.IsAlive) return false;
		CharacterAnimation ani = aiController.CharacterAnimation;
		if (ani != null) return ani.IsNeutral();
		return animator != null && animator.GetCurrentAnimatorStateInfo(0).fullPathHash == idle_State;
	}

	/// <summary>Alive, on the ground, not held by a grab or a finisher and not stiffened.</summary>
	public bool IsMovable()
	{
		Resolve();
		if (aiController == null || aiController.HP == null || !aiController.HP.IsAlive) return false;
		if (aiController.IsFalling || aiController.IsBackAttacking || aiController.IsPartAttacking) return false;
		if (aiController.BackAttackBy != null || aiController.PartAttackBy != null) return false;
		CharacterAnimation ani = aiController.CharacterAnimation;
		return ani == null || ani.animator == null || !ani.IsStiffen();
	}

	/// <summary>Signed turn on the ground plane from 'from' to 'to', in degrees (-180..180); positive turns right.</summary>
	public float Angle(Vector3 from, Vector3 to)
	{
		float a = Yaw(to) - Yaw(from);
		while (a > 180f) a -= 360f;
		while (a <= -180f) a += 360f;
		return a;
	}

	/// <summary>Unsigned turn from 'from' to 'to' (0..180).</summary>
	public float ABSAngle(Vector3 from, Vector3 to)
	{
		return Mathf.Abs(Angle(from, to));
	}

	/// <summary>Clockwise turn from 'from' to 'to' (0..360).</summary>
	public float ConstAngle(Vector3 from, Vector3 to)
	{
		float a = Angle(from, to);
		return a < 0f ? a + 360f : a;
	}

	private static float Yaw(Vector3 v)
	{
		return (float)(Math.Atan2(v.x, v.z) * 180.0 / Math.PI);
	}

	/// <summary>Keeps a fatal target first, else the controller's own search (within its detect distance).</summary>
	public bool SearchTargetController()
	{
		Resolve();
		if (aiController == null) return false;
		if (FatalTarget != null && IsEnemy(FatalTarget))
		{
			aiController.SetTargetController(FatalTarget);
			return true;
		}
		return aiController.SearchTargetController();
	}

	/// <summary>The nearest enemy within distance, or null; the target itself is not changed.</summary>
	public MoveController ChangeClosesTarget(float distance)
	{
		MoveController best = null;
		float bestDistance = float.MaxValue;
		foreach (MoveController enemy in SearchAllEnemies(distance))
		{
			float d = Util.GetDistanceBetweenController(aiController, enemy);
			if (d < bestDistance)
			{
				bestDistance = d;
				best = enemy;
			}
		}
		return best;
	}

	public bool IsBeEnemiesInDistance(float distance)
	{
		foreach (MoveController enemy in SearchAllEnemies(distance))
			return true;
		return false;
	}

	/// <summary>Every live, targetable, hostile MoveController of the scene within distance (ground plane).</summary>
	public IEnumerable<MoveController> SearchAllEnemies(float distance)
	{
		Resolve();
		List<MoveController> found = new List<MoveController>();
		if (aiController == null) return found;
		foreach (MoveController other in UnityEngine.Object.FindObjectsOfType<MoveController>())
		{
			if (IsEnemy(other) && Util.GetDistanceBetweenController(aiController, other) <= distance)
				found.Add(other);
		}
		return found;
	}

	/// <summary>
	/// Hostile means in a layer of the controller's hostile-layer mask; a controller without a mask
	/// (0) takes every other team except Neutral as hostile.
	/// </summary>
	private bool IsEnemy(MoveController other)
	{
		if (other == null || aiController == null || other == aiController || !other.enabled) return false;
		if (other.HP == null || !other.HP.IsAlive || !other.IsTargetable()) return false;
		int mask = aiController.GetHostileLayers();
		if (mask != 0) return (mask & (1 << other.gameObject.layer)) != 0;
		return other.TeamType != aiController.TeamType && other.TeamType != TeamType.Neutral;
	}
	#endregion
}
