/*
 * HUD counter that copies the latest PlatinumUpdated value into an AnimatedCounter on the same
 * object. The element is eligible to show only while that amount is positive.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Counters
{
    public class PlatinumHudCounter : HudElement
    {
        [Inject]
        public PlatinumUpdated PlatinumUpdated { get; set; }
        
        int amount;
        AnimatedCounter counter;

        protected override bool CanBeEnabled => amount > 0;

        protected override void Awake()
        {
            base.Awake();
            counter = GetComponent<AnimatedCounter>();
        }

        protected override void Start()
        {
            base.Start();
            // Subscribing in Start, after Awake has cached counter, means the handler never runs
            // before counter is set.
            PlatinumUpdated.AddListener(OnPlatinumUpdated);
        }
        
        void OnPlatinumUpdated(int value)
        {
            counter.value = value;
            // Kept for CanBeEnabled, so a value of 0 makes the element ineligible.
            amount = value;
            TryShow(true);
        }
    }
}
