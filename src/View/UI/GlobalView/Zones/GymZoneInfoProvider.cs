/*
 * Builds the gym zone's status icons from visitors and equipment. Each visitor yields at most one
 * icon, chosen by its state and its visitor quest. Each broken piece of equipment yields one more
 * icon. The base class then groups these icons by sprite.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Quests.Facade;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.GlobalView.Zones
{
    public class GymZoneInfoProvider : ZoneInfoProvider
    {
        [Inject]
        public IPersonManager PersonManager { get; set; }
        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }
        [Inject]
        public LogicQuests Quests { get; set; }

        protected override string ZoneNameKey => "NotificationDailyQuestTitle";

        protected override IEnumerable<Sprite> GetStatusIcons()
        {
            var clients = PersonManager.persons.Values.OfType<IPersonVisitorInfo>();
            foreach (var client in clients)
            {
                if (client.state == PersonState.Idle)
                {
                    yield return Icons.GlobalView.NewClient;
                }
                // For finished visitors the checks run in order: no quest gives nothing, an
                // unfinished quest gives a new-client icon, a trainer's client gives the trainer
                // icon, a future sportsman gives the athlete icon, and anything else gives coins.
                if (client.state == PersonState.ExerciseComplete)
                {
                    var quest = Quests.visitorQuests.GetVisitorQuest(client.id);
                    if (quest == null)
                    {
                        continue;
                    }
                    if (!quest.Completed)
                    {
                        yield return Icons.GlobalView.NewClient;
                        continue;
                    }
                    // The trainer check comes before the sportsman check, so a trainer's client
                    // whose quest would make a sportsman still shows the trainer icon.
                    var trainedClient = client as IPersonTrainerClientInfo;
                    if (trainedClient != null)
                    {
                        yield return Icons.GlobalView.TrainerWorkComplete;
                        continue;
                    }
                    if (quest.ShouldBecomeSportsman)
                    {
                        yield return Icons.GlobalView.AthletRewardAvailable;
                        continue;
                    }
                    yield return Icons.GlobalView.CoinsRewardAvailable;
                }
            }

            // Each broken item adds its own icon, so three broken machines give three icons.
            var equips = EquipmentManager.equipment.Values;
            foreach (var equip in equips)
            {
                if (equip.isBroken)
                {
                    yield return Icons.GlobalView.BrokenEquipment;
                }
            }
        }
    }
}
