namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>
	/// A game task that knows the composite it runs under; composites set it on their children in
	/// OnAwake.
	/// </summary>
	public interface ITask
	{
		void SetParent(Task parent);
		Task GetParent();
	}
}
