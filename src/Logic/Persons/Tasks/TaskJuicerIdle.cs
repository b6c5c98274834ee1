using GalraLio.MyGym.Data.Person;

namespace GalraLio.MyGym.Logic.Persons.Tasks
{
	/// <summary>
	/// The idle of a juice bar customer: besides idling he takes a free place at the bar as soon
	/// as there is one.
	/// </summary>
	public class TaskJuicerIdle : TaskIdle
	{
		protected override UpdateResult OnUpdate(float dt)
		{
			UpdateResult result = base.OnUpdate(dt);

			PersonJuicer juicer = Person as PersonJuicer;
			if (juicer != null && juicer.state == PersonState.Idle && juicer.idleType == Person.IdleType.Idle)
				juicer.TakeSeat();

			return result;
		}
	}
}
