using System.Collections.Generic;

namespace GalraLio.MyGym.Logic.Persons.Tasks
{
	/// <summary>
	/// What a person is doing, as a tree: a task runs its queued child tasks one after the other
	/// and runs itself (OnUpdate) only while it has none. A task is active while it is the one
	/// running; it is deactivated when a child takes over and activated again when its children
	/// are done. The person holds the root (usually a TaskIdle) and updates it every frame.
	/// </summary>
	public abstract class Task
	{
		public enum UpdateResult
		{
			Running,
			Complete,
			Canceled
		}

		private readonly List<Task> children = new List<Task>();
		private bool started;
		private bool active;
		private bool aborted;

		public Person Person { get; private set; }

		/// <summary>
		/// Whether another task may replace this one.
		/// </summary>
		protected virtual bool isInterruptable => true;

		/// <summary>
		/// True when this task and every task queued under it may be replaced.
		/// </summary>
		public bool Interruptable
		{
			get
			{
				if (!isInterruptable)
					return false;

				foreach (Task child in children)
				{
					if (!child.Interruptable)
						return false;
				}

				return true;
			}
		}

		public void AssignPerson(Person person)
		{
			Person = person;
			foreach (Task child in children)
				child.AssignPerson(person);
		}

		/// <summary>
		/// Starts the task; false when it refused to start (OnStart). Queued children start with
		/// it, the first one taking over at once.
		/// </summary>
		public bool Start()
		{
			aborted = false;
			if (!OnStart())
				return false;

			started = true;
			while (children.Count > 0)
			{
				if (StartChild(children[0]))
					return true;

				children.RemoveAt(0);
			}

			Activate();
			return true;
		}

		/// <summary>
		/// Drops whatever runs under this task and runs newTask instead; false when newTask refused
		/// to start, in which case this task runs on.
		/// </summary>
		public bool SetTask(Person person, Task newTask)
		{
			AbortChildren();
			newTask.AssignPerson(person);
			if (!started)
			{
				children.Add(newTask);
				return true;
			}

			Deactivate();
			if (StartChild(newTask))
			{
				children.Add(newTask);
				return true;
			}

			Activate();
			return false;
		}

		/// <summary>
		/// Queues newTask under this task, after the ones already queued.
		/// </summary>
		public void AddTask(Person person, Task newTask)
		{
			newTask.AssignPerson(person);
			if (!started || children.Count > 0)
			{
				children.Add(newTask);
				return;
			}

			Deactivate();
			if (StartChild(newTask))
				children.Add(newTask);
			else
				Activate();
		}

		public UpdateResult Update(float dt)
		{
			if (aborted)
				return UpdateResult.Canceled;

			if (!started)
				return UpdateResult.Running;

			if (children.Count == 0)
				return OnUpdate(dt);

			Task child = children[0];
			UpdateResult childResult = child.Update(dt);
			if (childResult == UpdateResult.Running)
				return UpdateResult.Running;

			children.RemoveAt(0);
			child.Finish();

			if (!OnChildFinished(childResult == UpdateResult.Canceled, child))
			{
				AbortChildren();
				return UpdateResult.Canceled;
			}

			while (children.Count > 0)
			{
				if (StartChild(children[0]))
					return UpdateResult.Running;

				children.RemoveAt(0);
			}

			Activate();
			return UpdateResult.Running;
		}

		/// <summary>
		/// Stops this task and everything queued under it; Start runs it again from the beginning.
		/// </summary>
		public void Abort()
		{
			AbortChildren();
			if (!started)
				return;

			Deactivate();
			started = false;
			aborted = true;
			OnAborted();
		}

		/// <summary>
		/// Runs the task tree on by the time that passed while the game was closed.
		/// </summary>
		public void PostLoad(float dt)
		{
			Update(dt);
		}

		/// <summary>
		/// This task or one under it of type T (only the queued children when not recursive).
		/// </summary>
		public T FindTask<T>(bool recursive) where T : Task
		{
			T found = this as T;
			if (found != null)
				return found;

			foreach (Task child in children)
			{
				found = recursive ? child.FindTask<T>(true) : child as T;
				if (found != null)
					return found;
			}

			return null;
		}

		protected virtual bool OnStart()
		{
			return true;
		}

		protected virtual void OnActivated()
		{
		}

		protected virtual void OnDeactivated()
		{
		}

		protected virtual void OnAborted()
		{
		}

		protected abstract UpdateResult OnUpdate(float dt);

		/// <summary>
		/// Called when a child task ended; returning false cancels this task too.
		/// </summary>
		protected virtual bool OnChildFinished(bool isCanceled, Task child)
		{
			return true;
		}

		private bool StartChild(Task child)
		{
			child.AssignPerson(Person);
			return child.Start();
		}

		private void Activate()
		{
			if (active)
				return;

			active = true;
			OnActivated();
		}

		private void Deactivate()
		{
			if (!active)
				return;

			active = false;
			OnDeactivated();
		}

		/// <summary>
		/// A task that ended on its own.
		/// </summary>
		private void Finish()
		{
			AbortChildren();
			Deactivate();
			started = false;
		}

		private void AbortChildren()
		{
			for (int i = children.Count - 1; i >= 0; i--)
			{
				Task child = children[i];
				children.RemoveAt(i);
				child.Abort();
			}
		}
	}
}
