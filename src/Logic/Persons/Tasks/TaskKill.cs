/*
 * Asks the manager to kill the person once on activation, then stays running, uninterruptible.
 */
namespace GalraLio.MyGym.Logic.Persons.Tasks
{
	public class TaskKill : Task
	{
		protected override bool isInterruptable => false;

		protected override void OnActivated()
		{
			Person.PersonManager.KillCharacterRequest( Person.id );
		}

		protected override UpdateResult OnUpdate( float dt )
		{
			return UpdateResult.Running;
		}
	}
}
