/*
 * Juice-bar zone info. Availability comes from the juice-bar logic and the countdown from the
 * juice-bar room's skippable process, so the base Refresh picks the template. When the feature is
 * usable, status icons come from juicer visitors, fruit trees at cap and uncollected juices. A
 * click opens the juice UI, or otherwise goes to the presentation's click locker.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Facades;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.GlobalView.Zones
{
    public class JuiceBarZoneInfoProvider : UnblockableZoneInfoProvider
    {
        [Inject]
        public LogicJuiceBar JuiceBar { get; set; }
        [Inject]
        public IPersonManager PersonManager { get; set; }
        [Inject]
        public LogicQuests Quests { get; set; }
        [Inject]
        public IRoomManager RoomManager { get; set; }

        protected override string ZoneNameKey => "unlockJuiceBarHeader";
        protected override CanUseFeatureResult FeatureAvailable => JuiceBar.CanUseMyFeature;
        protected override Logic.Common.SkipLogic.ITimedProcess TimedProcess => RoomManager.Get<JuiceBarRoom>().Skippable;

        /// <summary>
        /// Returns false, unlike the base default of true.
        /// </summary>
        public override bool ShouldMoveCameraManualy => false;

        protected override IEnumerable<Sprite> GetStatusIcons()
        {
            var clients = PersonManager.persons.Values.OfType<IPersonJuicerInfo>();
            foreach (var client in clients)
            {
                // A finished, unclaimed juice quest gives a coins icon and skips the workout check
                // for that visitor.
                var quest = Quests.juiceQuests.GetQuest(client.id);
                if (quest != null && quest.Completed && !quest.Claimed)
                {
                    yield return Icons.GlobalView.CoinsRewardAvailable;
                    continue;
                }
                if (client.state == PersonState.Workout)
                {
                    yield return Icons.GlobalView.NewClient;
                }
            }

            // Each capped tree adds the icon of its own storable type.
            var trees = JuiceBar.FruitTrees.Values;
            foreach (var tree in trees)
            {
                if (tree.IsAtCap)
                {
                    yield return Storable.GetIcon(tree.Definition.type);
                }
            }

            // One icon per uncollected juice entry, so two of the same juice give two icons that
            // the base then groups together.
            var juices = JuiceBar.UncollectedJuices;
            foreach (var juice in juices)
            {
                yield return Storable.GetIcon(juice);
            }
        }

        public override void OnSignClicked()
        {
            if (JuiceBar.CanUseMyFeature.Type == CanUseFeatureResult.ResultType.CanUse)
            {
                JuiceBar.ShowMakeJuiceUI();
            }
            else
            {
                // If no juice-bar presentation is in the scene, the click does nothing.
                var presentation = Object.FindObjectOfType<PresentationJuiceBarGame>();
                if (presentation == null)
                {
                    return;
                }
                presentation.CityClickLocker();
            }
        }
    }
}
