/*
 * Flips a panel around its vertical axis while nudging it along local Z, using two DOTween
 * sequences that run in parallel. The caller's callback runs at the midpoint, when the panel is
 * edge-on, so content can be swapped unseen.
 */
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityWeld.Binding;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    public class FlippingPanel : MonoBehaviour
    {
        [SerializeField, EditorAssigned] protected float flipSpeed = 1.1f;
        [SerializeField, EditorAssigned] protected float moveSpeed = 1.1f;
        [SerializeField, EditorAssigned] protected Ease ease = Ease.OutBack;
        [SerializeField, EditorAssigned] protected Ease ease2 = Ease.OutBack;
        [SerializeField, EditorAssigned] protected Ease moveEase = Ease.OutBack;
        [SerializeField, EditorAssigned] protected float offsetValue = -50f;
        
        [Binding]
        public void Flip(System.Action callback)
        {
            // Refuses a new flip while any tween on this transform is running, so flips can't
            // overlap.
            if (DOTween.IsTweening(transform, false))
            {
                Debug.Log("Can't flip - already tweening");
                return;
            }
            
            Sequence sequence1 = DOTween.Sequence();
            // Moves by offsetValue relative to the current Z (default -50), then back to absolute
            // Z 0; each leg takes moveSpeed seconds.
            sequence1.Append(transform.DOLocalMoveZ(offsetValue, moveSpeed, false).SetRelative().SetEase(moveEase));
            sequence1.Append(transform.DOLocalMoveZ(0f, moveSpeed, false).SetEase(moveEase));
            sequence1.Play();
                
            Sequence sequence2 = DOTween.Sequence();
            // Rotation traced from Y 0: tween to Y 90, snap 180 more to 270, then tween a relative
            // 90 to 360, which faces forward again.
            sequence2.Append(transform.DORotate(Vector3.up * 90, flipSpeed).SetEase(ease));
            sequence2.AppendCallback(() =>
            {
                transform.Rotate(Vector3.up, 180f);
                callback();
            });
            sequence2.Append(transform.DORotate(Vector3.up * 90, flipSpeed).SetEase(ease2).SetRelative());
            sequence2.Play();
        }
    }
}
