/*
 * A reward goal that stays hidden until an animation starts, then slides its parent object in from
 * the left and out again once hideTime passes. Later starts and punches only adjust hideTime,
 * which one coroutine per showing checks every frame.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace GalraLio.MyGym.View.Rewards {
    public class HiddenRewardGoal : RewardGoal {
        private float hideTime;

        [SerializeField] [EditorAssigned] protected GameObject parentObject;
        [EditorAssigned] [Range(0.05f, 1)] [SerializeField] protected float showTime = 0.1f;
        [EditorAssigned] [SerializeField] protected float leftOffset = 150f;

        private const float showTimeAfterPunchSeconds = 0.7f;
        private const float minimumShowTime = 2f;

        public override bool IsHidden {
            get {
                return true;
            }
        }

        public override void OnAnimationStart() {
            if (parentObject.activeSelf) {
                // Already showing: extend by 2 s, but never past 3 s from now. With hideTime at
                // now + 1.5, the result is now + 3.
                hideTime = Math.Min(Time.time + 3f, hideTime + minimumShowTime);
                return;
            }

            hideTime = Time.time + minimumShowTime;

            GoalPosition = transform.position;
            // The parent starts leftOffset to the left of its resting position and tweens back to
            // it over showTime.
            var finalPos = parentObject.transform.localPosition;
            parentObject.transform.localPosition = finalPos - Vector3.right * leftOffset;
            LeanTween.moveLocal(parentObject, finalPos, showTime);

            parentObject.SetActive(true);
            StartCoroutine(DelayedHideCoroutine());
        }

        public override void Init() {
            parentObject.SetActive(false);
        }

        public override void Punch() {
            base.Punch();
            // Keeps the goal visible at least 0.7 s after each hit.
            hideTime = Math.Max(Time.time + showTimeAfterPunchSeconds, hideTime);
        }

        private IEnumerator DelayedHideCoroutine() {
            while (Time.time <= hideTime) {
                yield return null;
            }

            if (!parentObject) {
                yield break;
            }

            var pos = parentObject.transform.localPosition;
            LeanTween.moveLocal(parentObject, pos - Vector3.right * leftOffset, showTime).setOnComplete(() => {
                if (!parentObject) {
                    return;
                }

                // Restores the resting position after the slide out so the next showing starts
                // from it.
                parentObject.transform.localPosition = pos;
                parentObject.SetActive(false);
            });
        }
    }
}
