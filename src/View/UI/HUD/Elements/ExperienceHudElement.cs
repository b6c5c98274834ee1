/*
 * Drives the inherited HUD slider from the player's experience total, turning it into a level and
 * the progress between that level's thresholds. Level loads, experience changes and each showing
 * of the element trigger a redraw that reads the total again.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
    public class ExperienceHudElement : HudSlider
    {
        [Inject]
        public ILogicPlayerProfile PlayerProfile { get; set; }

        [Inject]
        public LevelLoaded LevelLoaded { get; set; }

        [Inject]
        public ExperienceChanged ExperienceChanged { get; set; }

        protected override void Start()
        {
            base.Start();
            LevelLoaded.AddListener(UpdateView);
            ExperienceChanged.AddListener(UpdateView);
        }

        /// <summary>
        /// Both overloads exist to match the one-int and two-int signal signatures, and they ignore
        /// the arguments because Redraw re-reads the total.
        /// </summary>
        private void UpdateView(int i)
        {
            Redraw();
        }

        private void UpdateView(int newValue, int delta)
        {
            Redraw();
        }

        protected override void OnElementShown(bool value)
        {
            if (value) {
                Redraw();
            }
        }

        protected override int Total => PlayerProfile.experience;
        /// <summary>
        /// This is the progress inside the current level: with a previous threshold of 100, a total
        /// of 180 gives 80.
        /// </summary>
        protected override int Normalized(float value) => (int) (value - PlayerProfile.expLevels.GetPrevExpThreshold(Level(value)));
        protected override int Ceil(float value) => PlayerProfile.expLevels.GetCurrentExpThreshold((int) value) - PlayerProfile.expLevels.GetPrevExpThreshold(Level(value));
        protected override int Level(float value) => PlayerProfile.expLevels.GetLevelByTable((int)value);
        /// <summary>
        /// Experience never reports a cap, so this slider never shows MAX.
        /// </summary>
        protected override bool IsMaximum(float value) => false;
    }
}
