namespace GalraLio.MyGym.Logic.Persons.Tasks
{
	/// <summary>
	/// The idle of a trainer: besides idling he keeps his clients busy.
	/// </summary>
	public class TaskTrainerIdle : TaskIdle
	{
		protected override UpdateResult OnUpdate(float dt)
		{
			UpdateResult result = base.OnUpdate(dt);

			PersonTrainer trainer = Person as PersonTrainer;
			if (trainer != null)
				trainer.AssignWork();

			return result;
		}
	}
}
