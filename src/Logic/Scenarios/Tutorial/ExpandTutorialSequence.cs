/*
 * Declares the expand tutorial sequence. It needs player level 5 or higher and a finished
 * FriendsTutorialSequence, so it never becomes needed before the friends sequence completes.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class ExpandTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public LogicTutorial LogicTutorial { get; set; } 
        
        public override string Id => "TutorSquenceExpand";

        public override bool IsNeeded => PlayerProfile.level >= 5 
                                         && LogicTutorial.IsTutorialFinished<FriendsTutorialSequence>();
    }
}
