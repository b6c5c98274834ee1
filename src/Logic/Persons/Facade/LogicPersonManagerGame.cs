using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.context.api;
using strange.framework.api;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Estate.Events;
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
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data.Estate;

namespace GalraLio.MyGym.Logic.Persons.Facade
{
    public class LogicPersonManagerGame : LogicPersonManagerBase
    {
        private int selectedCharacterId_ = PersonData.InvalidId;
        private bool selectionLoopGuard = false;
        private bool characterSelectionEnabled = true;

        private IDictionary<int, VisitorQuestObjectiveData> predefinedTasks = new Dictionary<int, VisitorQuestObjectiveData>()
        {
            { 3, PrepareQuestData(5, 1) },
            { 4, PrepareQuestData(1, 1) },
            { 5, PrepareQuestData(5, 1) },
            { 6, PrepareQuestData(1, 1) },
            { 7, PrepareQuestData(5, 1) },
            { 8, PrepareQuestData(7, 1) },
            { 9, PrepareQuestData(1, 1) },
            { 10, PrepareQuestData(7, 1) }

        };

        [Inject]
        public LogicTutorial LogicTutorial { get; set; }
        public override bool hasSelection { get { return selectedCharacterId_ != PersonData.InvalidId; } }
        public override int selectedCharacterId { get { return selectedCharacterId_; } }

        [BridgeBinder.BindBridgeEvent("onCharacterPositionUpdated")]
        private void OnCharacterPositionUpdated(int id, RoomCoordinates position, float heading)
        {
            Person person = GetPerson(id);
            if (person != null)
            {
                person.UpdatePosition(position, heading);
            }
        }

        protected override void PreStart()
        {
            base.PreStart();
            EquipmentSelectionEvent.Event += OnEquipmentSelectionEvent;
            RoomDeactivatedEvent.Event += OnRoomDeactivatedEvent;
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            EquipmentSelectionEvent.Event -= OnEquipmentSelectionEvent;
            RoomDeactivatedEvent.Event -= OnRoomDeactivatedEvent;
        }

        private static VisitorQuestObjectiveData PrepareQuestData(int equipId, int number) 
        {
            VisitorQuestObjectiveData data = new VisitorQuestObjectiveData();
            data.type = VisitorQuestType.Exercise;
            data.iterationsGoal = number;

            data.exercise = DataTables.instance.estateTypes[equipId].exercises[0];

            return data;
        }

        public override PersonVisitor CreateVisitor(RoomType roomName, Person.EntranceMode entranceMode,
                                                    string spawnZoneName = null,
                                                    List<VisitorQuestObjectiveData> predefined = null)
        {
            int key = persons.ProposeKey();
            VisitorQuestData questData = new VisitorQuestData(key);
            PersonVisitorData pData = new PersonVisitorData(key, 100, roomName, questData);
            persistentData.PersonsData.Add(pData);

            RandomizeAppearance(ref pData.appearance, PersonAppearance.ViewType.Gym, true, false);
            pData.name = this.GenerateRandomName(pData.appearance.gender, true);
            pData.appearance.bodyType = PersonAppearance.BodyType.Fat;

            
            var newVisitor = new PersonVisitor(pData);
            Binder.injector.Inject(newVisitor);
            persons.Add(key, newVisitor);

            if (predefined != null)
            {
                newVisitor.PredefinedQuestObjectives = predefined;
            }

            if (predefinedTasks.ContainsKey(key)) 
            {
                newVisitor.PredefinedQuestObjectives = new List<VisitorQuestObjectiveData> {predefinedTasks[key]};
            }

            newVisitor.OnCreated(spawnZoneName);
            newVisitor.OnPostCreate(entranceMode);
            SaveRequested.Dispatch(SaveType.OnThisFrame);
            return newVisitor;
        }

        public override bool SelectCharacterRequest(int id)
        {
            if (!characterSelectionEnabled || selectionLoopGuard)
            {
                return false;
            }

            bool isEditMode = ((IInstanceProvider)Binder).GetInstance<IEquipmentManager>().isInEditMode;

            Person deselected = null;
            if (this.selectedCharacterId_ != PersonData.InvalidId)
            {
                this.persons.TryGetValue(this.selectedCharacterId_, out deselected);
            }

            Person selected = null;
            if (id == PersonData.InvalidId) // say deselect request
            {
            }
            else
            if (this.selectedCharacterId_ == PersonData.InvalidId || 
                id != this.selectedCharacterId_)
            {
                if (isEditMode ||
                    !this.persons.TryGetValue(id, out selected))
                {
                    return false;
                }

            }
            else 
            {
                return true;
            }

            if (selected == null || selected.SelectRequest())
            {
                this.selectedCharacterId_ = id;

                selectionLoopGuard = true;

                if (deselected != null)
                {
                    deselected.OnDeselected();

                    StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Send(deselected, false, true);
                }
                if (selected != null)
                {
                    selected.OnSelected();

                    StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Send(selected, true, false);
                }

                selectionLoopGuard = false;

                return true;
            }

            return false;
        }

        public override void DeselectCharacterIfSelectedRequest(int id)
        {
            if (this.persons.TryGetValue(id, out Person person))
            {
                DeselectCharacterIfSelectedRequest(person);
            }
        }

        private void DeselectCharacterIfSelectedRequest(Person person)
        {
            if (person.id == selectedCharacterId)
            {
                this.selectedCharacterId_ = PersonData.InvalidId;
                
                person.OnDeselected();

                StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Send(person, false, false);
            }
        }

        public override bool KickRequest(int id)
        {
            if (this.persons.TryGetValue(id, out Person person)
               && person.KickRequest())
            {
                SaveRequested.Dispatch(SaveType.OnThisFrame);
                return true;
            }

            return false;
        }

        public override bool ClaimQuestRequest(Person person)
        {
            return person.ClaimQuestRequest(forceClaim: false);
        }

        public override bool ClaimQuestRequest(int id)
        {
                return this.persons.TryGetValue(id, out Person person)
                    && ClaimQuestRequest(person);
        }

        public override void SetCharactersSelectionMode(bool allowSelection)
        {
            Debug.Log($"Setting character selection mode to {allowSelection}");
            if (!allowSelection &&
                selectedCharacterId_ != PersonData.InvalidId)
            {
                SelectCharacterRequest(PersonData.InvalidId);
            }

            characterSelectionEnabled = allowSelection;
        }
        
        public override bool SkipAll()
        {
            Cost skipCost = this.SkipCostForAllVisitors;
            if (skipCost != null &&
                (skipCost.value <= 0 || PlayerProfile.SpendMoney(skipCost.ToItemPrice(), new MoneyInfo("Skip", "All"))))
            {
                IEnumerable<PersonVisitor> pvs = this.persons.Values.OfType<PersonVisitor>().Where(p => p.CanSkipAll);

                foreach (var pv in pvs)
                {
                    pv.SkipAll();
                }

                SaveRequested.Dispatch(SaveType.OnThisFrame);
                
                Analytics.GameEvent("SkipAll",
                    new GameEventParam("Cost", skipCost),
                    new GameEventParam("Level", PlayerProfile.level)
                    );
                return true;
            }
            return false;
        }
        
        protected override void Reinit()
        {
            base.Reinit();
            this.selectedCharacterId_ = PersonData.InvalidId;
        }
        
        public override void OnLoaded(bool success)
        {
            if (success)
            {
                // remove sentenced persons
                persistentData.PersonsData.RemoveAll(x => x.state == PersonState.Sentenced);
                foreach (var personData in persistentData.PersonsData)
                {
                    if (persons.ContainsKey(personData.id)) continue;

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
            
            var roomManager = ((IInstanceProvider)Binder).GetInstance<IRoomManager>();
            var equipmentManager = ((IInstanceProvider)Binder).GetInstance<IEquipmentManager>();
            
            var offlineTrainer = new OfflineTrainer(RoomType.Club, equipmentManager.equipment, persons, loadTimeUTC, timePassedSinceSave);
            
            foreach (var person in persons.Values)
            {
                person.OnPostLoad(timePassedSinceSave, loadTimeUTC);
            }
            offlineTrainer.Simulate();
        }
        
        private void OnEquipmentSelectionEvent(Estate.Equipment equipment, bool selected)
        {
            if (equipment != null)
            {
                if (equipment.isOccupied)
                {
                    if (selected && equipment.occupantCharacterId != selectedCharacterId_)
                    {
                        SelectCharacterRequest(equipment.occupantCharacterId);
                    }
                    else
                    if (!selected && equipment.occupantCharacterId == selectedCharacterId_)
                    {
                        DeselectCharacterIfSelectedRequest(equipment.occupantCharacterId);
                    }
                }
                else
                {
                    // moving character if equipment is not used
                    Person selectedCharacter;
                    if (selected && 
                        equipment.isUsable && 
                        selectedCharacterId_ != PersonData.InvalidId &&
                        this.persons.TryGetValue(selectedCharacterId_, out selectedCharacter) && 
                        selectedCharacter.canBeTrainedByPlayer &&
                        selectedCharacter.CanSetTask)
                    {
                        selectedCharacter.SetTask(new TaskGoto(new CharacterDestination(equipment), 
                                                    DataTables.instance.balanceData.Characters.Movement.MoveToEquipment ));
                    }
                }
            }
        }

        private void OnRoomDeactivatedEvent(RoomType obj)
        {
            DeselectCharacterIfSelectedRequest(selectedCharacterId);
        }
        
    }
}
