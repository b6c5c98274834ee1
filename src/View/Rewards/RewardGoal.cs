/*
 * A UI target for flying rewards. It accepts rewards of its configured type, limited to the listed
 * currencies for currency rewards. It records its position when an animation starts and plays a
 * scale punch when hit.
 */
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using UnityEngine;

namespace GalraLio.MyGym.View.Rewards {
    public class RewardGoal : MonoBehaviour {
        [EditorAssigned]
        [SerializeField]
        protected RewardType type;

        [Tooltip("Used only for Currency type of reward")] 
        [EditorAssigned]
        [SerializeField]
        protected CurrencyType[] currencyTypes;

        [SerializeField] 
        [EditorAssigned]
        protected AnimationCurve scaleCurve;

        [SerializeField] 
        [EditorAssigned] 
        [Range(1,2)] 
        protected float scale;

        [EditorAssigned]
        [SerializeField] 
        [Range(0.05f, 1)]
        protected float time = 1;

        public virtual bool IsHidden {
            get {
                return false;
            }
        }

        /// <summary>
        /// Set only in OnAnimationStart, so that must run before flying items read it.
        /// </summary>
        public Vector3 GoalPosition { get; protected set; }

        public bool CanAccept(Reward reward) {
            if (reward.Type != type) {
                return false;
            }

            // Only currency rewards check the list, so a currency reward whose CurrencyType is
            // missing from currencyTypes is refused even when the type matches.
            var currencyReward = reward as CurrencyReward;
            if (currencyReward != null && !currencyTypes.Contains(currencyReward.CurrencyType)) {
                return false;
            }

            return true;
        }

        public virtual void Punch() {
            // Skips while any tween runs on this object, so items arriving together do not stack
            // punches.
            if (LeanTween.isTweening(gameObject)) {
                return;
            }

            LeanTween.scale(gameObject, Vector3.one * scale, time).setEase(scaleCurve);
        }

        public virtual void OnAnimationStart() {
            GoalPosition = transform.position;
        }

        public virtual void Init() {
        }
    }
}
