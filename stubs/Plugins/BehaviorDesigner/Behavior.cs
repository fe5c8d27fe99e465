// Stand-in for the Behavior Designer plug-in: Behavior, BehaviorTree and ExternalBehavior, with the task runner.
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
	/// <summary>A tree made outside a scene object; a Behavior can run its root task.</summary>
	public class ExternalBehavior : ScriptableObject
	{
		public Task RootTask;
	}

	/// <summary>
	/// Runs a task tree from Update, one tick a frame. A task starts (OnStart) when its parent picks it, gets
	/// OnUpdate each tick while Running and OnEnd when it returns Success or Failure or is interrupted. A
	/// parent keeps picking children while CanExecute is true; its own status is OverrideStatus of the last
	/// child's status (the status passed in when no child ran). A parent that picks the same child twice in
	/// one tick yields Running until the next tick. Parallel parents tick all their running children.
	/// </summary>
	public abstract class Behavior : MonoBehaviour
	{
		public bool StartWhenEnabled = true;
		public bool PauseWhenDisabled;
		public bool RestartWhenComplete;

		[SerializeField] private ExternalBehavior externalBehavior;
		private Task rootTask;
		private bool started, executing, paused, pausedByDisable;
		private int version;
		private List<Task> active = new List<Task>();
		private Dictionary<Task, Task> instances = new Dictionary<Task, Task>();

		public TaskStatus ExecutionStatus { get; private set; }

		/// <summary>The tree's root task, set by a builder (kept in an ExternalBehavior, so copies of the object
		/// share it). Setting it stops the running tree. The tree set is a template: each Behavior runs its own
		/// copy, made at its first tick, so copies of a prefab never share task state.</summary>
		public Task RootTask
		{
			get { return rootTask ?? (externalBehavior != null ? externalBehavior.RootTask : null); }
			set
			{
				ExternalBehavior holder = null;
				if (value != null)
				{
					holder = ScriptableObject.CreateInstance<ExternalBehavior>();
					holder.RootTask = value;
				}
				ExternalBehavior = holder;
			}
		}

		public ExternalBehavior ExternalBehavior
		{
			get { return externalBehavior; }
			set { StopTree(); externalBehavior = value; rootTask = null; }
		}

		protected virtual void Start()
		{
			started = true;
			if (StartWhenEnabled) Begin();
		}

		protected virtual void OnEnable()
		{
			if (!started) return;
			if (pausedByDisable) { pausedByDisable = false; EnableBehavior(); }
			else if (StartWhenEnabled) Begin();
		}

		protected virtual void OnDisable()
		{
			if (PauseWhenDisabled) { if (!paused) { DisableBehavior(true); pausedByDisable = true; } }
			else DisableBehavior();
		}

		protected virtual void Update() { Tick(); }

		protected virtual void FixedUpdate()
		{
			if (executing && !paused) foreach (Task t in active.ToArray()) if (t.running) t.OnFixedUpdate();
		}

		/// <summary>Starts the tree, or resumes it when paused (OnPause(false) to the running tasks).</summary>
		public void EnableBehavior()
		{
			Begin();
			if (paused)
			{
				paused = false;
				foreach (Task t in active.ToArray()) t.OnPause(false);
			}
		}

		public void DisableBehavior() { DisableBehavior(false); }

		/// <summary>pause: keep the running tasks and stop ticking (OnPause(true)); else end every running task.</summary>
		public void DisableBehavior(bool pause)
		{
			if (pause)
			{
				if (paused) return;
				paused = true;
				foreach (Task t in active.ToArray()) t.OnPause(true);
				return;
			}
			StopTree();
			executing = false;
			paused = false;
			ExecutionStatus = TaskStatus.Inactive;
		}

		private void Begin()
		{
			if (executing) return;
			executing = true;
			ExecutionStatus = TaskStatus.Running;
		}

		/// <summary>Runs one tick of the tree (called from Update).</summary>
		public void Tick()
		{
			Task template = externalBehavior != null ? externalBehavior.RootTask : null;
			if (!executing || paused || template == null) return;
			if (rootTask == null) rootTask = Instance(template);
			TaskStatus status = Run(rootTask, TaskStatus.Inactive);
			if (status == TaskStatus.Running || !executing || rootTask.running) return;
			ExecutionStatus = status;
			if (!RestartWhenComplete) executing = false;
		}

		/// <summary>Runs one tick of a subtree from inside a running task (BehaviorReference).</summary>
		public TaskStatus RunSubtree(Task root) { return Run(Instance(root), TaskStatus.Inactive); }

		public void EndSubtree(Task root)
		{
			Task t;
			if (instances.TryGetValue(root, out t) && t.running) End(t);
		}

		/// <summary>This Behavior's copy of a template tree: bound to it, every task awoken once (OnAwake).</summary>
		private Task Instance(Task root)
		{
			Task copy;
			if (instances.TryGetValue(root, out copy) && copy.Owner == this) return copy;
			copy = root.CloneTree();
			instances[root] = copy;
			foreach (Task t in Walk(copy)) t.Bind(this);
			foreach (Task t in Walk(copy)) t.OnAwake();
			return copy;
		}

		private static IEnumerable<Task> Walk(Task t)
		{
			if (t == null) yield break;
			yield return t;
			ParentTask p = t as ParentTask;
			if (p != null) foreach (Task c in p.Children) foreach (Task d in Walk(c)) yield return d;
		}

		private void StopTree()
		{
			version++;
			if (rootTask != null && rootTask.running) End(rootTask);
			foreach (Task t in active.ToArray()) End(t);
		}

		private TaskStatus Run(Task task, TaskStatus previous)
		{
			int v = version;
			if (!task.running)
			{
				task.running = true;
				active.Add(task);
				task.OnStart();
				if (v != version) return TaskStatus.Running;
			}
			TaskStatus status;
			ParentTask parent = task as ParentTask;
			if (parent == null) status = task.OnUpdate();
			else
			{
				status = RunParent(parent, previous);
				if (v != version) return TaskStatus.Running;
				status = parent.OverrideStatus(status);
			}
			if (v != version) return TaskStatus.Running;
			if (status != TaskStatus.Running) End(task);
			return status;
		}

		private TaskStatus RunParent(ParentTask p, TaskStatus status)
		{
			int v = version;
			List<Task> children = p.Children;
			if (p.CanRunParallelChildren())
			{
				foreach (int i in p.activeChildren.ToArray())
				{
					TaskStatus cs = Run(children[i], status);
					if (v != version) return TaskStatus.Running;
					if (cs == TaskStatus.Running) continue;
					p.activeChildren.Remove(i);
					p.OnChildExecuted(i, cs);
					status = cs;
				}
				if (p.activeChildren.Count > 0 && p.OverrideStatus(TaskStatus.Running) == TaskStatus.Running) return TaskStatus.Running;
				while (p.CanExecute())
				{
					int i = p.CurrentChildIndex();
					if (i < 0 || i >= children.Count || p.activeChildren.Contains(i)) break;
					p.OnChildStarted(i);
					TaskStatus cs = Run(children[i], status);
					if (v != version) return TaskStatus.Running;
					if (cs == TaskStatus.Running) p.activeChildren.Add(i);
					else p.OnChildExecuted(i, cs);
					status = cs;
				}
				return status;
			}
			if (p.activeChild >= 0)
			{
				TaskStatus cs = Run(children[p.activeChild], status);
				if (v != version || cs == TaskStatus.Running) return TaskStatus.Running;
				p.activeChild = -1;
				p.OnChildExecuted(cs);
				status = cs;
			}
			int last = -1;
			while (p.CanExecute())
			{
				int i = p.CurrentChildIndex();
				if (i == last) return TaskStatus.Running;
				if (i < 0 || i >= children.Count) break;
				last = i;
				p.OnChildStarted();
				TaskStatus cs = Run(children[i], status);
				if (v != version) return TaskStatus.Running;
				status = cs;
				if (cs == TaskStatus.Running) { p.activeChild = i; return TaskStatus.Running; }
				p.OnChildExecuted(cs);
			}
			return status;
		}

		/// <summary>Ends a running task: its running children first, then OnEnd.</summary>
		private void End(Task task)
		{
			if (!task.running) return;
			ParentTask p = task as ParentTask;
			if (p != null)
			{
				foreach (Task c in p.Children) if (c.running) End(c);
				p.activeChild = -1;
				p.activeChildren.Clear();
			}
			task.running = false;
			active.Remove(task);
			task.OnEnd();
		}
	}

	public class BehaviorTree : Behavior { }
}
