// Stand-in for the Behavior Designer plug-in: Task, Action, ParentTask, Composite, BehaviorReference, TaskStatus, task attributes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus { Inactive, Failure, Success, Running }

	/// <summary>A node of a behavior tree. Behavior drives the callbacks: OnAwake once, OnStart when the task
	/// starts, OnUpdate each tick while it runs, OnEnd when it finishes or is interrupted.</summary>
	public abstract class Task
	{
		protected GameObject gameObject;
		protected Transform transform;
		public Behavior Owner { get; private set; }
		internal bool running;

		public virtual void OnAwake() { }
		public virtual void OnStart() { }
		public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
		public virtual void OnFixedUpdate() { }
		public virtual void OnEnd() { }
		public virtual void OnPause(bool paused) { }
		public virtual void OnReset() { }

		public T GetComponent<T>() { return gameObject != null ? gameObject.GetComponent<T>() : default(T); }

		/// <summary>A copy of this task (and, for a parent, of its subtree) that has not run yet.</summary>
		internal virtual Task CloneTree() { Task t = (Task)MemberwiseClone(); t.running = false; t.Owner = null; return t; }

		internal void Bind(Behavior owner)
		{
			Owner = owner;
			gameObject = owner.gameObject;
			transform = owner.transform;
		}
	}

	public abstract class Action : Task { }

	/// <summary>A task with children. The runner asks CanExecute/CurrentChildIndex which child to run next and
	/// reports back through OnChildStarted/OnChildExecuted; OverrideStatus gives the parent's own result.</summary>
	public abstract class ParentTask : Task
	{
		protected List<Task> children = new List<Task>();
		internal int activeChild = -1;
		internal List<int> activeChildren = new List<int>();

		public List<Task> Children { get { return children; } }

		internal override Task CloneTree()
		{
			ParentTask t = (ParentTask)base.CloneTree();
			t.children = children.ConvertAll(c => c.CloneTree());
			t.activeChild = -1;
			t.activeChildren = new List<int>();
			return t;
		}

		public void AddChild(Task child) { children.Add(child); }

		public virtual bool CanRunParallelChildren() { return false; }
		public virtual int CurrentChildIndex() { return 0; }
		public virtual bool CanExecute() { return true; }
		public virtual void OnChildStarted() { }
		public virtual void OnChildStarted(int childIndex) { }
		public virtual void OnChildExecuted(TaskStatus childStatus) { }
		public virtual void OnChildExecuted(int childIndex, TaskStatus childStatus) { }
		public virtual TaskStatus OverrideStatus(TaskStatus status) { return status; }
		public virtual void OnConditionalAbort(int childIndex) { }
	}

	public abstract class Composite : ParentTask { }

	/// <summary>Runs the root tasks of its external behaviors one after another, as one task.</summary>
	public abstract class BehaviorReference : Action
	{
		public ExternalBehavior[] externalBehaviors;
		private int index;
		private TaskStatus last;

		public override void OnStart() { index = 0; last = TaskStatus.Success; }

		public override TaskStatus OnUpdate()
		{
			while (externalBehaviors != null && index < externalBehaviors.Length)
			{
				ExternalBehavior ext = externalBehaviors[index];
				if (ext == null || ext.RootTask == null) { index++; continue; }
				last = Owner.RunSubtree(ext.RootTask);
				if (last == TaskStatus.Running) return last;
				index++;
			}
			return last;
		}

		public override void OnEnd()
		{
			if (externalBehaviors == null) return;
			foreach (ExternalBehavior ext in externalBehaviors)
				if (ext != null && ext.RootTask != null) Owner.EndSubtree(ext.RootTask);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class TaskIconAttribute : Attribute
	{
		public readonly string IconPath;
		public TaskIconAttribute(string iconPath) { IconPath = iconPath; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class TaskDescriptionAttribute : Attribute
	{
		public readonly string Description;
		public TaskDescriptionAttribute(string description) { Description = description; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class HelpURLAttribute : Attribute
	{
		public readonly string URL;
		public HelpURLAttribute(string url) { URL = url; }
	}
}
