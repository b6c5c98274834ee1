/*
 * Two implicitly bindable signals. One carries a Person, the other an IPersonInfo with an
 * Equipment, in that argument order.
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    [Implements]
    public class ExerciseSkipRequested : Signal<Person>
    {
    }

    [Implements]
    public class ExerciseSpeededUp : Signal<IPersonInfo, Equipment>
    {
    }
}
