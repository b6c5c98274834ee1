/*
 * Skips the injected person's current exercise by calling SpeedUpExercise with a factor of 2
 * rather than skipping it outright.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Logic.Persons;

namespace GalraLio.MyGym.Core.Strange.Commands.Game.Person
{
    public class SkipExerciseCommand : Command
    {
        [Inject] public Logic.Persons.Person Person { get; set; }
        [Inject] public IPersonManager PersonManager { get; set; }
        
        public override void Execute()
        {
            AnimatedSkip();
        }
        
        /// <summary>
        /// Ends the exercise directly through DoSkipExercise, with no speed-up.
        /// </summary>
        private void SimpleSkip()
        {   
            Person.DoSkipExercise();
        }
        
        private void AnimatedSkip()
        {
            Person.SpeedUpExercise(2.0f);
        }
    }
}
