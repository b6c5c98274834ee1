/*
 * A reward that adds experience to the player profile and reports a fixed tutorial step when the
 * result reaches certain levels.
 */
using GalraLio.MyGym.Logic.PlayerProfile;

namespace GalraLio.MyGym.Logic.Rewards.Types
{
    public class ExpReward : Reward
    {
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }

        public ExpReward(int amount) : base(amount)
        {
        }

        public override RewardType Type => RewardType.Exp;

        protected override void GiveInternal()
        {
            // The level is read before and after, so only the final level is reported; going from
            // 2 to 4 sends the step for level 4 but not the one for level 3.
            int oldLevel = PlayerProfile.level;
            PlayerProfile.AddExperience(Amount);
            int newLevel = PlayerProfile.level;

            if (newLevel > oldLevel)
            {
                SendAnalyticsEvents(newLevel);
            }
        }

        private void SendAnalyticsEvents(int newLevel)
        {
            // Levels other than 3, 4 and 5 send nothing.
            switch (newLevel)
            {
                case 3:
                    Analytics.TutorialStepEvent(16);
                    break;
                case 4:
                    Analytics.TutorialStepEvent(24);
                    break;
                case 5:
                    Analytics.TutorialStepEvent(31);
                    break;
            }
        }
    }
}
