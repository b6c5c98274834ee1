/*
 * Shows a popup of reward icons with amount texts and later hides it with a rise, a fade and a
 * shrink. Init fills the template element for the first reward and instantiated copies for the
 * rest. Hide calls its callback when the move tween ends.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using GalraLio.MyGym.Logic.Rewards;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GalraLio.MyGym.View.Rewards {
    [RequireComponent(typeof(CanvasGroup))]
    public class RewardsPopUp : MonoBehaviour {
        [SerializeField] 
        [EditorAssigned]
        protected GameObject element;
        
        [Header("Animation")] 
        [SerializeField] 
        [EditorAssigned]
        protected AnimationCurve moveCurve;

        [SerializeField] 
        [EditorAssigned]
        protected AnimationCurve alphaCurve;

        [EditorAssigned] 
        [Range(0.1f, 5)]
        [SerializeField]
        protected float time = 1;

        [SerializeField]
        [EditorAssigned]
        [Range(0, 0.3f)]
        protected float scaleDownTime = 0.2f;

        [EditorAssigned] 
        [SerializeField]
        protected float offset = 10f;

        private readonly List<GameObject> elements = new List<GameObject>();

        public void Init(List<KeyValuePair<Logic.Rewards.Reward, RewardVisualOptions>> rewards) {
            var pos = transform.position;
            // The list must hold at least one reward; the first one fills the template itself.
            var fst = rewards[0];
            AddReward(element, fst.Key, fst.Value);
            for (int i = 1; i < rewards.Count; ++i) {
                AddReward(Instantiate(element, transform), rewards[i].Key, rewards[i].Value);
            }

            // The popup is deactivated, then 0.05 s later put back at the position saved on entry
            // and reactivated through DOTween.
            gameObject.SetActive(false);
            DOVirtual.DelayedCall(0.05f, ()=> {
                transform.position = pos;
                gameObject.SetActive(true);
            });
        }

        private GameObject AddReward(GameObject go, Logic.Rewards.Reward reward, RewardVisualOptions visuals) {
            go.GetComponentInChildren<Image>().sprite = visuals.Icon;
            go.GetComponentInChildren<Text>().text = visuals.AmountText;
            elements.Add(go);
            return go;
        }

        public void Hide(Action onComplete) {
            // Moves up by offset over time; onComplete fires when this move ends.
            LeanTween.moveLocalY(gameObject, GetComponent<RectTransform>().localPosition.y + offset, time).setOnComplete(onComplete).setEase(LeanTweenType.easeOutQuad);
            
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, time)
                .setEase(alphaCurve);
            
            // Each element shrinks during the last scaleDownTime seconds, so with time 1 and
            // scaleDownTime 0.2 shrinking starts at 0.8 s.
            foreach (var go in elements) {
                LeanTween.scale(go, Vector3.zero, scaleDownTime)
                    .setDelay(time - scaleDownTime);
            }
        }
    }
}
