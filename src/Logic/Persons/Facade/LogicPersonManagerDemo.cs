using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.context.api;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Persons.Tasks;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic.Rooms.Events;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Core.EventSystem;


namespace GalraLio.MyGym.Logic.Persons.Facade
{
    public class LogicPersonManagerDemo : LogicPersonManagerBase
    {
        public override PersonVisitor CreateVisitor(RoomType roomName, Person.EntranceMode entranceMode,
                                                    string spawnZoneName = null,
                                                    List<VisitorQuestObjectiveData> predefined = null)
        {
            int key = persons.ProposeKey();

            PersonVisitorData pData = new PersonVisitorData(key, 100, roomName, null);
            persistentData.PersonsData.Add(pData);

            RandomizeAppearance(ref pData.appearance, PersonAppearance.ViewType.Gym, true, false);
            pData.name = this.GenerateRandomName(pData.appearance.gender, true);
            pData.appearance.bodyType = PersonAppearance.BodyType.Fat;

            
            var newVisitor = new PersonVisitor(pData);
            Binder.injector.Inject(newVisitor);
            persons.Add(key, newVisitor);

            newVisitor.OnCreated(spawnZoneName);
            newVisitor.OnPostCreate(entranceMode);
            SaveRequested.Dispatch(SaveType.OnThisFrame);
            return newVisitor;
        }

        public override void OnLoaded(bool success)
        {
            if (success)
            {
                // remove sentenced persons
                persistentData.PersonsData.RemoveAll(x => x.state == PersonState.Sentenced);
                foreach (var personData in persistentData.PersonsData)
                {
                    if (personData.state == PersonState.Workout ||
                        personData.state == PersonState.WorkoutPending)
                    {
                        personData.exerciseEndTime = DateTime.MaxValue;
                        personData.exerciseTotalTime = float.MaxValue;
                    }
                    else
                    if (personData.state == PersonState.ExerciseComplete)
                    {
                        personData.state = PersonState.Idle;
                    }

                    var person = Person.InstantiateFromData(personData);
                    if (person != null)
                    {
                        Binder.injector.Inject(person);
                        persons.Add(person.id, person);
                    }
                }

                foreach (var person in persons.Values)
                {
                    if (person.state == PersonState.Sentenced)
                    {
                        if (!sentencedPersons.Contains(person.id))
                        {
                            sentencedPersons.Add(person.id);
                        }
                    }
                    else
                    {
                        person.OnLoaded();
                    }
                }
            }
            else
            {
                persons.Clear();
                Reinit();
            }
        }

        public override void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            foreach (var person in persons.Values)
            {
                person.OnRestored();
            }

            foreach (var person in persons.Values)
            {
                person.OnPostLoad(TimeSpan.Zero, loadTimeUTC);
            }
        }
    }
}
