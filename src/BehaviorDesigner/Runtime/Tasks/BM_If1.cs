/*
 * If-else composite: when the inherited conditions pass, child 0 runs; otherwise child 1 runs if
 * it exists. After any one child finishes, the task stops and OnUpdate reports Success.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
	using UnityEngine;
	
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=25")]
    [TaskIcon("{SkinColor}SelectorIcon.png")]
	[System.Serializable]
	public class BM_If1 : BM_NeedsBase
	{
		public BM_If1()
		{

		}

		public override void OnStart()
		{
			base.OnStart();
		}

		public override int CurrentChildIndex()
		{
			// This method and CanExecute each evaluate the conditions, and in AND mode every
			// passing evaluation raises TrueCount.
			return base.CanExecute() ? 0 : 1;
		}

		private TaskStatus loopStatus;

		public override TaskStatus OnUpdate()
		{
			return loopStatus;
		}

		public override bool CanExecute()
		{
			bool ret = base.CanExecute();
			if(!ret && children.Count > 1)
			{
				ret = true;
			}
			return ret && loopStatus != TaskStatus.Success;
		}
		
		public override void OnChildExecuted(TaskStatus childStatus) {
			currentChildIndex++;
			
			loopStatus = TaskStatus.Success;
		}
		
		public override void OnConditionalAbort(int childIndex)
		{
			currentChildIndex = childIndex;
			executionStatus = TaskStatus.Inactive;
		}
	
		public override void OnEnd()
		{
			base.OnEnd();
			executionStatus = TaskStatus.Inactive;
			loopStatus = TaskStatus.Inactive;
			currentChildIndex = 0;
		}
	}
}
