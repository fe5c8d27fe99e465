using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>
	/// Base of the game's action tasks. OnAwake finds the character's AIController, the tree's
	/// BM_BehaviorTree and the animator. Each tick OnUpdate fills deltaTime, ends the task when
	/// ReturnSuccess decides (Success or Failure), waits while ReturnRunning is true, and otherwise
	/// runs Update() and then FixedUpdate(deltaTime). A task overrides one or both: FixedUpdate's
	/// status wins unless it returns Inactive (not overridden); then Update's counts, and Inactive
	/// from both means Running.
	/// </summary>
	public class BM_ActionBase : Action, ITask
	{
		protected Ire.AIController aiController;
		protected BM_BehaviorTree behaviorTree;
		protected Animator animator;
		protected float deltaTime;

		/// <summary>
		/// When the behavior is paused, a cancelable action stops its character's movement; a task
		/// that should keep its motion through a pause clears this.
		/// </summary>
		protected bool isCancelableByPauseBehavior = true;

		private Task parentTask;

		public BM_ActionBase()
		{

		}

		public override void OnAwake()
		{
			base.OnAwake();
			aiController = GetComponent<Ire.AIController>();
			behaviorTree = Owner as BM_BehaviorTree;
			if (behaviorTree == null)
				behaviorTree = GetComponent<BM_BehaviorTree>();
			if (behaviorTree != null)
				animator = behaviorTree.animator;
			if (animator == null && aiController != null && aiController.CharacterAnimation != null)
				animator = aiController.CharacterAnimation.animator;
		}

		public override TaskStatus OnUpdate()
		{
			deltaTime = Time.deltaTime;

			TaskStatus ret = ReturnSuccess();
			if (ret == TaskStatus.Success || ret == TaskStatus.Failure)
				return ret;

			if (ReturnRunning())
				return TaskStatus.Running;

			TaskStatus update = Update();
			TaskStatus fixedUpdate = FixedUpdate(deltaTime);
			if (fixedUpdate != TaskStatus.Inactive)
				return fixedUpdate;
			return update != TaskStatus.Inactive ? update : TaskStatus.Running;
		}

		public override void OnPause(bool paused)
		{
			if (paused && isCancelableByPauseBehavior && aiController != null && aiController.HP != null && aiController.HP.IsAlive)
				aiController.Stop();
		}

		protected virtual TaskStatus Update()
		{
			return TaskStatus.Inactive;
		}

		protected virtual TaskStatus FixedUpdate(float deltaTime)
		{
			return TaskStatus.Inactive;
		}

		/// <summary>
		/// Checked first each tick: Success or Failure ends the task at once, Running lets it go on.
		/// The base ends the task (Success) when the character is missing or dead.
		/// </summary>
		protected virtual TaskStatus ReturnSuccess()
		{
			if (aiController == null || aiController.HP == null || !aiController.HP.IsAlive)
				return TaskStatus.Success;
			return TaskStatus.Running;
		}

		/// <summary>
		/// True keeps the task running this tick without updating it: the base waits while the AI is
		/// paused.
		/// </summary>
		protected virtual bool ReturnRunning()
		{
			return behaviorTree != null && behaviorTree.IsPaused;
		}

		public Task GetParent()
		{
			return parentTask;
		}

		public void SetParent(Task parent)
		{
			parentTask = parent;
		}
	}
}
