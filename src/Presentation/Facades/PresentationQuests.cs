/*
 * Connects quest logic to the scene. When logic is subscribed, it builds presenters for visitor
 * quests, juice quests and the daily bonus. It injects dependencies into them and hands each back
 * to its logic part as that part's presenter. It also reacts to visitor selection from visitor
 * quests by selecting the character and moving the camera. It lets other code look up a visitor's
 * or character's quest and the club room view.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Presentation.Quests;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.Presentation.Base;
using UnityEngine;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Quests.Juicer;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// Базовый класс конкретного взаимодействия с квестами.
    /// Выделен в отдельный класс для того чтобы можно было использовать в нем [Inject] и другое....
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Quests")]
    public class PresentationQuests : BasePresenter<PresentationQuests, LogicQuests>, IQuestsInteractionProvider
    {
        /// <summary>
        /// Квесты посетителей.
        /// </summary>
        public PresentationQuestsVisitor visitorQuests { get; private set; }

        /// <summary>
        /// Квесты по соку клуба.
        /// </summary>
        public PresentationQuestsJuicer juiceQuests { get; private set; }

        /// <summary>
        /// Ежедневные бонусы в виде квестов.
        /// </summary>
        public PresentationDailyBonus dailyBonus { get; private set; }

        /// <summary>
        /// Cached in Awake from the main camera and used by SelectVisitorById to move the view.
        /// </summary>
        private CameraController camControl;

        /// <summary>
        /// The sub-presenters are created and injected before the logic gets them as presenters.
        /// </summary>
        public override void Subscribe(LogicQuests questsLogic)
        {
            logic = questsLogic;

            visitorQuests = new PresentationQuestsVisitor(logic.visitorQuests, this);

            // Visitor quests report a chosen visitor id here, which leads to selection and a
            // camera move.
            visitorQuests.SelectVisitorById += SelectVisitorById;

            dailyBonus = new PresentationDailyBonus(logic.DailyBonus, this);
            juiceQuests = new PresentationQuestsJuicer(logic.juiceQuests, this);
            
            Binder.injector.Inject(dailyBonus, false);
            Binder.injector.Inject(juiceQuests, false);
            Binder.injector.Inject(visitorQuests, false);

            // From here on, the logic parts can call into their presenters.
            logic.visitorQuests.presenter = visitorQuests;
            logic.juiceQuests.presenter = juiceQuests;
            logic.DailyBonus.presenter = dailyBonus;
        }

        protected override void Awake()
        {
            base.Awake();
            // Needs a main camera that has a CameraController; camControl stays null otherwise.
            this.camControl = Camera.main.GetComponent<CameraController>();
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnDestroy()
        {
            // The null checks cover destruction before Subscribe has created the sub-presenters;
            // dailyBonus gets no OnDestroy call here.
            if (juiceQuests != null)
                juiceQuests.OnDestroy();

            if (visitorQuests != null)
                visitorQuests.OnDestroy();

            base.OnDestroy();
        }

        /// <summary>
        /// Метод для расчета длинного свайпа.
        /// </summary>
        /// <returns>The club view.</returns>
        public IRoomView GetClubView()
        {
            // Asks the club provider for the room of type Club.
            var result = clubInteractionProvider.GetRoomOfType(Data.Room.RoomType.Club);
            return result;
        }

        void SelectVisitorById(int id)
        {
            characterInteractionProvider.SelectCharacter(id);

            var actor = characterInteractionProvider.GetCharacterActor(id);
            // When the id has no actor, the character is still selected but the camera does not
            // move.
            if (null != actor)
            {
                // смещаем камеру к фокус-пойнту справа, для того чтобы окно справа полностью помещалось
                var wndMoveVec = camControl.GetWorldOffsetForNormalizedScreenPoint(
                    gui.hud.focusPointRight025.anchorMin);
                camControl.CenterCameraOn(actor.position + wndMoveVec);
            }
        }

        VisitorQuestLogic IQuestsInteractionProvider.GetVisitorQuest(int characterId)
        {
            // Both lookups forward to the matching logic part by character id.
            return logic.visitorQuests.GetVisitorQuest(characterId);
        }

        JuiceQuestLogic IQuestsInteractionProvider.GetJuiceQuest(int charactedId)
        {
            return logic.juiceQuests.GetQuest(charactedId);
        }
    }
}
