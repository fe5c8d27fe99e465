/*
 * Conditional composite that runs its children in order while the inherited conditions hold,
 * stopping at the first child that succeeds or when the children run out.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
	using UnityEngine;

    [TaskIcon("{SkinColor}SelectorIcon.png")]
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=25")]
	[System.Serializable]
	public class BM_If : BM_NeedsBase
	{
		public BM_If()
		{

		}

		public override int CurrentChildIndex()
		{
			return currentChildIndex;
		}

		public override bool CanExecute()
		{
			bool ret = base.CanExecute();
			// executionStatus holds the last child's result, stored by the inherited
			// OnChildExecuted, so a Success ends the run.
			return ret && currentChildIndex < children.Count && executionStatus != TaskStatus.Success;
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
			currentChildIndex = 0;
		}
	}
}
