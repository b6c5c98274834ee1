/*
 * Animates one reward icon flying from its current position to a RewardGoal's GoalPosition along a
 * curved path while fading in. Callers set it up with Init, SetSprite and, optionally,
 * GiveRewardOnComplete before Go. On arrival it punches the goal, destroys itself and gives the
 * reward, if one was set.
 */
using System;
using JetBrains.Annotations;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.Utils;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.View.Rewards {
    [RequireComponent(typeof(CanvasGroup))]
    public class FlyingRewardItem : MonoBehaviour {
        private RewardGoal goal;
        private Reward     reward;
        /// <summary>
        /// Index of this item in its batch; Go delays its start by delay * n, so 0.05 and 4 give
        /// 0.2 s.
        /// </summary>
        private int n;

        [Tooltip("Total move time")] [Range(0.1f, 2)] [EditorAssigned] [SerializeField] [Header("General")]
        protected float time = 0.3f;

        [SerializeField] [Range(0.1f, 1.3f)] [EditorAssigned] [Tooltip("Scale coefficient for each fx element")]
        protected float scale = 1f;
        
        [EditorAssigned] 
        [SerializeField]
        protected Image icon;

        [EditorAssigned] [Tooltip("Time between starts of single fx elements")] [SerializeField] [Range(0.005f, 0.2f)]
        protected float delay;
        
        [EditorAssigned][SerializeField] [Header("Curves")] protected AnimationCurve moveCurve;

        [EditorAssigned, SerializeField]
        protected AnimationCurve alphaCurve;
        
        [EditorAssigned] [SerializeField] [InspectorHelpers.MinMaxSlider(0, 50)]
        protected Vector2 deviationRange;

        public void SetSprite(Sprite sprite) {
            icon.sprite = sprite;
        }

        public void GiveRewardOnComplete(Reward reward) {
            this.reward = reward;
        }

        public void Init(RewardGoal goal, int n) {
            this.goal = goal;
            this.n = n;
        }

        public void Go() {
            var startPosition = transform.position;
            var target = goal.GoalPosition;
            // Keeps the item's own z so the flight moves only in x and y.
            var endPosition = new Vector3(target.x, goal.GoalPosition.y, startPosition.z);
            // A random point in a circle whose radius is the value FromRange gives for
            // deviationRange; it offsets the path's middle point.
            var deviationValue = Random.insideUnitCircle * deviationRange.FromRange();

            transform.localScale = new Vector3(scale, scale, scale);
                
            var middlePosition = startPosition + new Vector3(deviationValue.x, deviationValue.y);
            
            // LTSpline treats the first and last points as control points, so start and end are
            // repeated to make the path pass through them.
            LeanTween.move(gameObject, new LTSpline(new[] {
                startPosition,
                startPosition,
                middlePosition,
                endPosition,
                endPosition
            }), time)
            .setDelay(delay * n)
            .setEase(moveCurve)
            .setOnComplete(() => {
                // Destroy takes effect at the end of the frame, so Give still runs after it.
                goal.Punch();
                Destroy(gameObject);
                reward?.Give();
            });

            // The fade has no delay, so it starts when Go is called even while the move is still
            // waiting.
            var g = GetComponent<CanvasGroup>();
            g.alpha = 0;
            LeanTween.alphaCanvas(g, 1, time)
                .setEase(alphaCurve);
        }
    }
}
