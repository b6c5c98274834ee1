using System;

namespace GalraLio.MyGym.Logic.Persons.Tasks
{
	/// <summary>
	/// A task whose behaviour is given as delegates (Settings) by its creator.
	/// </summary>
	public class TaskDelegate : Task
	{
		public class Settings
		{
			/// <summary>
			/// Whether the task may be replaced; interruptable when not given.
			/// </summary>
			public Func<Task, bool> isInterruptable;

			/// <summary>
			/// Runs each frame while the task has no queued child; completes when not given.
			/// </summary>
			public Func<Task, float, UpdateResult> onUpdate;
		}

		private readonly Settings settings;

		public TaskDelegate(Settings settings)
		{
			this.settings = settings;
		}

		protected override bool isInterruptable => settings.isInterruptable == null || settings.isInterruptable(this);

		protected override UpdateResult OnUpdate(float dt)
		{
			return settings.onUpdate != null ? settings.onUpdate(this, dt) : UpdateResult.Complete;
		}
	}
}
