/*
 * Slides a UI element with LeanTween between its resting local position and a position one width
 * or height away, activating it before a show and deactivating it once hidden. Start fixes the
 * rest position, resolves the auto-detect type, computes the hidden position and records whether
 * the element begins visible. Show then drives a four-state machine: repeated calls in the same
 * direction are ignored, and a call in the opposite direction cancels the running tween.
 */
using DG.Tweening;
using JetBrains.Annotations;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.View.UI {

public class UIAnimator : MonoBehaviour {

	private enum State {
		Visible,
		Showing,
		Hidden,
		Hiding
	}

	public enum UIAnimationType {
		HideAutoDetect,
		HideLeft,
		HideRight,
		HideTop,
		HideBottom,
		HideAlpha
	}

	[SerializeField] protected UIAnimationType type;

	[SerializeField] protected float hideTime = 0.5f;
	[SerializeField] protected float showTime = 0.5f;

	[SerializeField, EditorAssigned] protected bool activateParent = false;

	private Vector3 initPos;
	private Vector3 hiddenPos;

	private CanvasGroup canvasGroup;

	private State state;

	[UsedImplicitly]
	private void Awake () {
		canvasGroup = GetComponent<CanvasGroup>();
	}

	[UsedImplicitly]
	private void Start() {
		initPos = transform.localPosition;

		if (type == UIAnimationType.HideAutoDetect){
			var rectTransform = transform as RectTransform;
			// Auto-detect compares anchoredPosition with exact equality, in this order: x at 0, x
			// at screen width, y at 0, y at screen height. Anything else falls back to HideAlpha.
			if (rectTransform != null){
				//screen left
				if (rectTransform.anchoredPosition.x == 0) {
					type = UIAnimationType.HideLeft;
				}
				//screen right
				else if (rectTransform.anchoredPosition.x == Screen.width) {
					type = UIAnimationType.HideRight;
				}
				//screen top
				else if (rectTransform.anchoredPosition.y == 0) {
					type = UIAnimationType.HideTop;
				}
				//screen bottom
				else if (rectTransform.anchoredPosition.y == Screen.height) {
					type = UIAnimationType.HideBottom;
				}
				else
				{
					type = UIAnimationType.HideAlpha;
				}
			}
			else{
				Debug.LogError("UIAnimator : rect transform is necessary");
			}
		}

		hiddenPos = GetHiddenPos();
		// Until Start runs, state holds its default value, Visible.
		state = gameObject.activeSelf ? State.Visible : State.Hidden;
	}

	public void Show(bool show) {
		if (show) {
			// Also runs whenever the object is inactive, whatever the state says.
			if (state == State.Hidden || state == State.Hiding || !gameObject.activeSelf) {
				if (LeanTween.isTweening(gameObject)) {
					LeanTween.cancel(gameObject);
				}

				gameObject.SetActive(true);
				if (activateParent) {
					transform.parent.gameObject.SetActive(true);
				}
				state = State.Showing;
				LeanTween
					.moveLocal(gameObject, initPos, showTime)
					.setEase(LeanTweenType.easeOutQuart)
					.setOnComplete(() =>
				{
					state = State.Visible;
					if (canvasGroup != null) {
						canvasGroup.interactable = true;
					}
				});
			}
		}
		else {
			if (state == State.Visible || state == State.Showing) {
				// When idle, the rest and hidden positions are captured again, so an element moved
				// since Start hides from where it now is. When a show is interrupted, the old rest
				// position is kept instead of a position taken mid-tween.
				if (!LeanTween.isTweening(gameObject)) {
					initPos = transform.localPosition;
					hiddenPos = GetHiddenPos();
				}
				else {
					LeanTween.cancel(gameObject);
				}

				if (canvasGroup != null) {
					// Interaction is turned off as soon as hiding starts and is only turned back
					// on when a show completes.
					canvasGroup.interactable = false;
				}
				state = State.Hiding;

				LeanTween
					.moveLocal(gameObject, hiddenPos, hideTime)
					.setEase(LeanTweenType.easeInQuart)
					.setOnComplete(()=>
				{
					state = State.Hidden;
					gameObject.SetActive(false);
					if (activateParent) {
						transform.parent.gameObject.SetActive(false);
					}
				});
			}
		}
	}

	/// <summary>
	/// Offsets by the element's own width or height; for example, a 300-wide element at (0,0) hides
	/// to (-300,0) under HideLeft. HideAlpha returns the current position, so the move tween leaves
	/// the element in place and it is simply deactivated after hideTime.
	/// </summary>
	private Vector3 GetHiddenPos()
	{
		Rect rect = (transform as RectTransform).rect;
		switch (type)
		{
			case UIAnimationType.HideLeft:
				return transform.localPosition - new Vector3(rect.width, 0, 0);
			case UIAnimationType.HideRight:
				return transform.localPosition + new Vector3(rect.width, 0, 0);
			case UIAnimationType.HideTop:
				return transform.localPosition + new Vector3(0, rect.height, 0);
			case UIAnimationType.HideBottom:
				return transform.localPosition - new Vector3(0, rect.height, 0);
			default:
				return transform.localPosition;
		}
	}

}

}
