/*
 * Random selector that runs one randomly picked child per start and keeps running it until it
 * succeeds or fails. When there are at least two children, it never repeats the previous pick.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
	using UnityEngine;

	[TaskIcon("{SkinColor}RandomSelectorIcon.png")]
	[HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=30")]
	[System.Serializable]
	public class BM_RandomSelector : Composite, ITask
	{
		[Tooltip("Seed the random number generator to make things easier to debug")]
		private bool execute = true;
		private int curNode = -1;

		public BM_RandomSelector()
		{

		}
		
		public override void OnStart()
		{
			SelectNode();
			execute = true;
		}

		/// <summary>
		/// Rerolls until the pick differs from curNode, so with two children the picks alternate;
		/// with zero or one child the index is 0.
		/// </summary>
		private void SelectNode()
		{
			if (children.Count > 1)
			{
				int nextNode = -1;
				do
				{
					nextNode = GetNextNode();
				}
				while (nextNode == curNode);

				curNode = nextNode;
			}
			else
			{
				curNode = 0;
			}
		}

		public override int CurrentChildIndex() {
			return curNode;
		}

		public override bool CanExecute() {
			return execute;
		}

		/// <summary>
		/// Running keeps the same child, Inactive picks a fresh child and carries on, and Success
		/// or Failure stops the task.
		/// </summary>
		public override void OnChildExecuted(TaskStatus childStatus) {

			switch (childStatus)
			{
				case TaskStatus.Running:
				{
					execute = true;
					break;
				}
                case TaskStatus.Inactive:
                {
                    SelectNode();
                    execute = true;
                    break;
                }
                case TaskStatus.Success:
                case TaskStatus.Failure:
                {
                    execute = false;
                    break;
                }
            }
		}

        private int GetNextNode()
        {
            // This is the integer overload, so the upper bound is excluded and results lie from 0
            // to Count minus 1.
            return Random.Range(0, children.Count);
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

		public bool IsSuccess()
		{
			return CanExecute();
		}
	}
}
