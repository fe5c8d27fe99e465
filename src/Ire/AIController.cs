/*
 * Base behaviour for AI-driven characters, built on MoveController. Init wires up an optional
 * NavMeshAgent and BM_BehaviorTree, Update keeps the body upright, and SearchTargetController
 * keeps or picks the nearest live, targetable hostile within DetectDistance. StartCombat widens
 * that radius to 10000 and resumes the behaviour tree. EndCombat and OnDie drop the radius back to
 * 0, shrinking GetProximateTarget's search sphere to nothing. Movement, attack and command methods
 * are empty virtual hooks for subclasses to fill in.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class AIController : MoveController
	{
        /// <summary>
        /// Fetched from the same GameObject in Init; Init, Reset and OnDie skip it when it is null.
        /// </summary>
        public BM_BehaviorTree behaviorTree;

		/// <summary>
		/// Search radius for GetProximateTarget; it is 0 until StartCombat sets 10000, and
		/// EndCombat (also called from OnDie) sets it back to 0.
		/// </summary>
		protected float detectDistance;

        public bool enableBackAttackLoop = false;

        public Queue <int> commandQueue = new Queue<int>();

        /// <summary>
        /// Writable only within this class hierarchy; Reset clears it to null.
        /// </summary>
        public GameObject[] patrolPoints
        {
            get;
            protected set;
        }

        public float DetectDistance { get { return detectDistance; } }

		protected float moveCapacity = 1.0f; 
		public float speedRun = 1.0f;
		public float speedWalk = 0.5f;
        public float speedRightStep = 0.5f;


        public string custom_state_name = string.Empty;
        public bool enableChase = true;
        public bool enableWeaving = true;
        public bool enableAttack = true;
        public bool enableFlee = true;


        public UnityEngine.NavMeshAgent naviAgent { get; set; }

		protected override void Init()
		{
			base.Init ();

            // The agent is optional; every NavMesh helper below returns early when it is null.
            // With autoTraverseOffMeshLink off, the agent does not cross off-mesh links by itself.
            naviAgent = GetComponent<UnityEngine.NavMeshAgent>();
            if (naviAgent != null)
                naviAgent.autoTraverseOffMeshLink = false;

            behaviorTree = GetComponent<BM_BehaviorTree>();
            if (behaviorTree != null)
            {
                behaviorTree.pauseBehavior(false);
            }
		}

		protected override void Reset()
		{
			base.Reset ();

            patrolPoints = null;
            if (behaviorTree != null)
            {
                behaviorTree.Reset();
            }
		}


        protected override void Update()
        {
            base.Update();

            if (characterController != null)
            {
                // Clamps pitch after base movement. Unity reports euler.x in 0–360, so any value
                // strictly between 45 and 315 (tilted past 45° either way) snaps to 0. For
                // example, 60 becomes 0 while 330 (−30°) is kept; yaw and roll are untouched.
                Vector3 euler = cachedTransform.eulerAngles;
                if (euler.x < 315 && 45 < euler.x)
                {
                    euler.x = 0;
                    cachedTransform.rotation = Quaternion.Euler(euler);
                }
            }
        }

		protected virtual void LateUpdate()
		{
			// Ground checks run only for a living character that has a CharacterController, after
			// Update's movement for the frame.
			if (hp != null && hp.IsAlive && characterController != null)
			{
				CheckGround();
			}
		}

        public override void OnDie(Affect_Damage affect)
		{
            // Order: base death handling first, then the agent is stopped and disabled, EndCombat
            // zeroes the detection radius, the back-attack target is cleared, and the behaviour
            // tree is told last.
            base.OnDie(affect);
            DisableNaviAgent();
            EndCombat();
            backAttackTo = null;

            if(behaviorTree != null)
            {
                behaviorTree.OnDie(affect);
            }
		}

        public virtual void WakeUp()
        {
        }

		public virtual void StartCombat()
		{
			// A radius of 10000 makes the overlap sphere in GetProximateTarget 10000 units wide
			// for the rest of combat.
			detectDistance = 10000;
            behaviorTree.resumeBehavior(true);
			if (spawner != null)
			{
				spawner.OnStartCombat();
			}
		}

		public void StartCombat(Transform target)
		{
            StartCombat();
		}

		public virtual void EndCombat()
		{
			detectDistance = 0;
		}

        /// <summary>
        /// Returns true while a target is held. A current target is kept if it is still targetable;
        /// otherwise it is cleared and false is returned without a new search in this call. With no
        /// target, the nearest candidate from GetProximateTarget is adopted.
        /// </summary>
        public virtual bool SearchTargetController()
        {
            if (!hp.IsAlive)
            {
                return false;
            }

            if (this.gm == null)
            {
                return false;
            }

            if (targetController != null)
            {
                if (!targetController.IsTargetable())
                {
                    ClearTargetController();
                    return false;
                }

                return true;
            }

            MoveController newTarget = GetProximateTarget();
            if (newTarget != null)
            {
                SetTargetController(newTarget);
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Picks the nearest living, targetable MoveController on a hostile layer within
        /// DetectDistance, comparing squared distances to avoid square roots. For example,
        /// candidates 2 and 3 units away compare as 4 against 9, and the first wins. Returns null
        /// when none qualifies.
        /// </summary>
        public MoveController GetProximateTarget()
        {
            MoveController rst = null;
            float minDistance = float.MaxValue;

            int targetLayer = GetHostileLayers();
            Collider[] detectedEnemys = Physics.OverlapSphere(cachedTransform.position, DetectDistance, targetLayer);
            for (int i = 0, size = detectedEnemys.Length; i < size; ++i)
            {
                Collider collider = detectedEnemys[i];
                MoveController controller = collider.GetComponent<MoveController>();
                if (controller != null && controller.HP != null && controller.HP.IsAlive && controller.IsTargetable())
                {
                    float distance = (cachedTransform.position - controller.CachedTransform.position).sqrMagnitude;
                    if (distance < minDistance)
                    {
                        minDistance = distance;                  
                        rst = controller;
                    }
                }
            }
            return rst;
        }


        protected override void StartFall()
        {
            // The NavMeshAgent is stopped and disabled as soon as a fall starts.
            base.StartFall();
            DisableNaviAgent();
        }

		/// <summary>
		/// Empty virtual hooks: the command, spawn, movement, navigation, attack and wait methods
		/// here do nothing, and LookTarget always returns true, unless a subclass overrides them.
		/// </summary>
		public virtual void SetPlayerCommand(Vector3 move_input, Command cmd)
		{

		}

		public virtual void SetAICommand(Vector3 move_input, Command cmd)
		{

		}

        public virtual void OnSpawned()
        {
        }

        public virtual void OnDespawned()
        {
        }


        public virtual bool LookTarget()
        {
            return true;
        }


		public virtual void MoveTo(Vector3 pos, Vector2 runAni, float naviSpeed = 1, float CommandSpeed = 1, bool isUpdateRotion = true, Command otherMotion = Command.None)
		{

		}

        protected virtual void NaviStart(Vector3 pos, float speed, bool isUpdateRotion)
        {
        }


		public virtual void Attack(Command[] cmds)
		{

		}

		public virtual void Wait()
		{

		}


		protected void EnableNaviAgent()
		{
			if (naviAgent == null)
				return;

			naviAgent.enabled = true;
		}

		protected void StopNaviAgent()
		{
			if (naviAgent == null)
				return;

			// Stop is only issued while the agent is placed on a NavMesh.
			if (naviAgent.isOnNavMesh)
			{
				naviAgent.Stop();
			}
		}

		protected void DisableNaviAgent()
		{
			if (naviAgent == null)
				return;

			// Stops the agent before disabling it; used on death and when a fall starts.
			StopNaviAgent();
			naviAgent.enabled = false;
		}

		public virtual PlayerController GetLocalPlayer()
		{
			// Null when no game manager is known.
			if (gm != null)
            {
                return gm.LocalPlayer;
            }
			else
            {
                return null;
            }
		}
	}
}
