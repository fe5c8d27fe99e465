/*
 * Runs its children one after another until all have executed. Child results are ignored, so a
 * failure does not stop the sequence.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
	using UnityEngine;

    [TaskIcon("{SkinColor}SequenceIcon.png")]
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=25")]
	public class BM_Sequence : BM_Composite
	{		
		private int currentChildIndex;

		public BM_Sequence()
		{

		}

		public override int CurrentChildIndex() {
	        return currentChildIndex;
	    }
	
	    public override bool CanExecute() {
	        return currentChildIndex < children.Count;
	    }
	    
	    public override void OnChildExecuted(TaskStatus childStatus) {
	        currentChildIndex++;
	    }
		
		public override void OnConditionalAbort(int childIndex)
		{
			// Rewinds to the aborting child so the next CurrentChildIndex returns it again.
			currentChildIndex = childIndex;
		}

		public override void OnEnd()
		{
			currentChildIndex = 0;
		}
	}
}
