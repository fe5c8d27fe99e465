/*
 * Chance gate over a sequence: on each start, a roll against value decides whether the children
 * run at all. If they run, they go in order until one fails or all have run.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
	using UnityEngine;

    [TaskIcon("{SkinColor}RandomSelectorIcon.png")]
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=25")]
    public class BM_Random : Composite, ITask
	{
		public float value = 0.5f;
		
		private int currentChildIndex;
		private TaskStatus executionStatus;

		public BM_Random()
		{

		}

		public override void OnStart()
		{
			base.OnStart();

			// With value 0.5 about half of the starts run the children; value 1 always runs
			// because the roll never exceeds 1, and a negative value never runs.
			isRun = BM_Determine.GetRnd() <= value ? true : false;
		}

		public override void OnAwake()
		{
			base.OnAwake();
			// Every child is cast to ITask, so each child must implement it or this call throws.
			children.ForEach(task => {
				(task as ITask).SetParent(this);
			});
		}

		public override int CurrentChildIndex()
		{
			return currentChildIndex;
		}
		
		public override bool CanExecute() {

			if (isRun)
			{
				return currentChildIndex < children.Count && executionStatus != TaskStatus.Failure;
			}
			else
			{
				// A skipped run is recorded as Success, and IsSuccess reports through this same
				// method.
				executionStatus = TaskStatus.Success;
				return false;
			}
		}

		public override void OnChildExecuted(TaskStatus childStatus) {

			currentChildIndex++;
			
			executionStatus = childStatus;
		}

		public override void OnEnd()
		{
			executionStatus = TaskStatus.Inactive;
			currentChildIndex = 0;
		}

		private Task parentTask;

		public Task GetParent()
		{
			return parentTask;
		}

		public void SetParent(Task parent)
		{	
			parentTask = parent;
		}

		private bool isRun = true;

		public bool IsSuccess()
		{
			return CanExecute();
		}
	}
}
