namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>
	/// Base of the game's composites. OnAwake finds the tree's BM_BehaviorTree, so subclasses call
	/// base.OnAwake() before they use behaviorTree.
	/// </summary>
	public abstract class BM_Composite : Composite, ITask
	{
		protected BM_BehaviorTree behaviorTree;

		private Task parentTask;

		public BM_Composite()
		{

		}

		public override void OnAwake()
		{
			base.OnAwake();
			behaviorTree = Owner as BM_BehaviorTree;
			if (behaviorTree == null)
				behaviorTree = GetComponent<BM_BehaviorTree>();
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
