/*
 * Composite that starts every child in turn so they run side by side. It records each child's
 * status by index and combines those statuses in OverrideStatus.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
	using UnityEngine;

    [TaskIcon("{SkinColor}ParallelIcon.png")]
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=27")]
    public class BM_Parallel : BM_Composite
	{
		private int currentChildIndex;
		private TaskStatus[] executionStatus;

		public BM_Parallel()
		{

		}
		
		public override void OnAwake()
		{
			// Sized from the child count at awake and indexed by child index, so every child must
			// already be attached by then.
			executionStatus = new TaskStatus[children.Count];
		}

		public override void OnChildStarted(int childIndex)
		{
			currentChildIndex++;
			
			executionStatus[childIndex] = TaskStatus.Running;
		}

		public override bool CanRunParallelChildren()
		{
			return true;
		}

		public override int CurrentChildIndex()
		{
			return currentChildIndex;
		}

		public override bool CanExecute() {
			return currentChildIndex < children.Count;
		}

		public override void OnChildExecuted(int childIndex, TaskStatus childStatus)
		{
			executionStatus[childIndex] = childStatus;
		}

		/// <summary>
		/// Any Failure found while scanning returns Success at once. Otherwise a Running child
		/// keeps the task Running, and all-finished children give Success. For example, [Success,
		/// Running, Failure] gives Success and [Success, Running] gives Running.
		/// </summary>
		public override TaskStatus OverrideStatus(TaskStatus status) {
			bool childrenComplete = true;
			for (int i = 0; i < executionStatus.Length; ++i) {
				if (executionStatus[i] == TaskStatus.Running) {
					childrenComplete = false;
				} else if (executionStatus[i] == TaskStatus.Failure) {
					return TaskStatus.Success;
				}
			}
			return childrenComplete ? TaskStatus.Success : TaskStatus.Running;
		}

		public override void OnEnd()
		{
			for (int i = 0; i < executionStatus.Length; ++i) {
				executionStatus[i] = TaskStatus.Inactive;
			}
			currentChildIndex = 0;
		}
	}
}
