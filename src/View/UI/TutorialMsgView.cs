/*
 * Shows tutorial hints: a text message with an avatar in a left or right panel, and a highlight
 * rectangle whose surroundings are covered by four shadow parts. Each ShowRectAt or ShowBlockRect
 * call first gives the nested targeter closures that compute the rectangle's center and half-size,
 * then turns the rect on. While the rect shows, Update asks for a relayout every frame, but the
 * layout is only recomputed when the targeter reports changed values. The shadow parts can be made
 * transparent while keeping their layout.
 */
using System;

using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.Events;

namespace GalraLio.MyGym.View.UI {
public class TutorialMsgView : UIBaseView {

	//objects
	private TutorialShadowTargeter shadowTargeter;

	//buffers
	private bool isRectShowingBuffer = false;

	//view params
	private RectTransform leftPart;
	private RectTransform rightPart;
	private RectTransform topPart;
	private RectTransform bottomPart;
	private RectTransform centerPart;
	private Color defaultColor;

	//events
	public UnityEvent onHideHandler = new UnityEvent();


	public override WindowType Type {
		get { return new WindowTypes.TutorialMsg(); }
	}

	/// <summary>
	/// Setting true lays out the shadow parts before activating rectRoot, and that layout reads the
	/// targeter's closures, so a target must already be set; setting false only hides.
	/// </summary>
	private bool isRectShowing {
		get { return isRectShowingBuffer; }
		set {
			if (value) UpdateShadowRect();
			genericView.SetActive("rectRoot", value);
			isRectShowingBuffer = value;
		}
	}

	private string content {
		set {
			genericView.SetText("descriptionTextLeft", value);
			genericView.SetText("descriptionTextRight", value);
		}
	}

	/// <summary>
	/// A null sprite shows the default avatars on both sides and hides the custom ones.
	/// </summary>
	private Sprite customAvatarSprite{
		set{
			genericView.SetActive("defaultAvatarLeft",      value == null);
			genericView.SetActive("customAvatarLeft",       value != null);
			genericView.SetActive("defaultAvatarRight",     value == null);
			genericView.SetActive("customAvatarRight",      value != null);
			genericView.SetSprite("customAvatarLeft",       value);
			genericView.SetSprite("customAvatarRight",      value);
		}
	}

	protected override void Awake(){
		leftPart = genericView.GetComponent<RectTransform>("leftShadowPart");
		rightPart = genericView.GetComponent<RectTransform>("rightShadowPart");
		topPart = genericView.GetComponent<RectTransform>("topShadowPart");
		bottomPart = genericView.GetComponent<RectTransform>("bottomShadowPart");
		centerPart = genericView.GetComponent<RectTransform>("centerShadowPart");
		//get color from shadows
		defaultColor = leftPart.GetComponent<UnityEngine.UI.Image>().color;

		// default states
		isRectShowing = false;
		// Created after isRectShowing is set false, which works because the setter only reaches
		// the targeter when the value is true.
		shadowTargeter = new TutorialShadowTargeter(GetComponent<RectTransform>(), Camera.main);
	}

	/// <summary>
	/// The text goes to both panels; only the panel on the requested side is activated.
	/// </summary>
	public void ShowTextHint(string message, bool anchoredAtLeftSide, Sprite customAvatar = null) {
		this.content = message;
		this.customAvatarSprite = customAvatar;
		genericView.SetActive("messagePanelLeft", anchoredAtLeftSide);
		genericView.SetActive("messagePanelRight", !anchoredAtLeftSide);
	}

	/// <summary>
	/// Clears the custom sprites but leaves the avatar active states as ShowTextHint last set them.
	/// </summary>
	public void HideTextHint() {
		genericView.SetActive("messagePanelLeft", false);
		genericView.SetActive("messagePanelRight", false);
		genericView.SetSprite("customAvatarLeft", null);
		genericView.SetSprite("customAvatarRight", null);
	}

	public void ShowRectAt(IWorldPositionProvider provider, Vector2 rectTargetSize, Vector2 rectTargetOffset, bool isShadowVisible) {
		// The target is set before isRectShowing becomes true because that setter immediately
		// evaluates the targeter's closures.
		shadowTargeter.SetTarget(provider, rectTargetSize, rectTargetOffset);
		isRectShowing = true;
		SetShadowVisibility(isShadowVisible);

		RectTransform rect = GetComponent<RectTransform>();
		rect.anchoredPosition += Vector2.one;
		rect.anchoredPosition -= Vector2.one;
	}

	public void ShowBlockRect(bool isShadowVisible) {
		// With no target both center and half-size are zero, so UpdateShadowRect stretches the
		// right part over the whole root and gives every other part zero width or height. If the
		// targeter's last values were already zero, WasUpdated reports no change and the previous
		// layout stays.
		shadowTargeter.SetTarget();
		isRectShowing = true;
		SetShadowVisibility(isShadowVisible);
	}

	public void ShowRectAt(RectTransform rectTransform, Vector2 offset, bool isShadowVisible) {
		shadowTargeter.SetTarget(rectTransform, offset);
		isRectShowing = true;
		SetShadowVisibility(isShadowVisible);
	}

	private void SetShadowVisibility(bool isShadowVisible)
	{
		// Hidden shadows use fully transparent color; when visible, the center part is white
		// rather than the captured shadow color.
		Color color = isShadowVisible ? defaultColor : new Color(0,0,0,0);
		leftPart.GetComponent<UnityEngine.UI.Image>().color = color;
		rightPart.GetComponent<UnityEngine.UI.Image>().color = color;
		topPart.GetComponent<UnityEngine.UI.Image>().color = color;
		bottomPart.GetComponent<UnityEngine.UI.Image>().color = color;
		centerPart.GetComponent<UnityEngine.UI.Image>().color = isShadowVisible ? new Color(1,1,1,1) : new Color(0,0,0,0);
	}

	public void HideRect() {
		isRectShowing = false;
	}

	private void Update() {
		if (isRectShowing) {
			UpdateShadowRect();
		}
	}

	private void UpdateShadowRect() {

		// Skips the layout when center and half-size equal the last computed ones.
		if (!shadowTargeter.WasUpdated()) return;

		// rectSize is a half-size: the highlight runs from center minus it to center plus it, in
		// root-local units measured from the lower-left corner. Example: center (540,960) and
		// half-size (100,50) in a 1080x1920 root give corners (440,910) and (640,1010); left is
		// 440 wide, right starts at x 640 and is 440 wide, bottom is 200x910 at x 440, top is
		// 200x910 from y 1010, and the center is 200x100.
		Vector2 rectCenter = shadowTargeter.rectScreenCenter;
		Vector2 rectSize = shadowTargeter.rectSize;

		Vector2 rootSize = GetComponent<RectTransform>().rect.size;

		//calculate "borders" of central rect
		Vector2 leftBottom = rectCenter - rectSize;  //left bottom
		Vector2 rightTop = rectCenter + rectSize;    //right top

		//LEFT PART SIZE
		leftPart.anchoredPosition = Vector2.zero;
		leftPart.sizeDelta = new Vector2 (leftBottom.x, rootSize.y);

		//RIGHT PART SIZE
		rightPart.anchoredPosition = new Vector2(rightTop.x, 0);
		rightPart.sizeDelta = new Vector2 (rootSize.x - rightTop.x, rootSize.y);

		//BOTTOM PART SIZE
		bottomPart.anchoredPosition = new Vector2 (leftBottom.x, 0);
		bottomPart.sizeDelta = new Vector2 (rightTop.x - leftBottom.x , leftBottom.y);

		//TOP PART SIZE
		topPart.anchoredPosition = new Vector2(leftBottom.x, rightTop.y);
		topPart.sizeDelta = new Vector2 (rightTop.x - leftBottom.x , rootSize.y - rightTop.y);

		//CENTER PART SIZE
		centerPart.anchoredPosition = leftBottom;
		centerPart.sizeDelta = rightTop - leftBottom;


	}


	/// <summary>
	/// Keeps closures rather than fixed values, so each query re-evaluates the target and the
	/// rectangle follows it as it moves.
	/// </summary>
	private class TutorialShadowTargeter {

		private readonly RectTransform root;
		private readonly Camera mainCamera;

		private Func<Vector2> rectSizeGetter;
		private Func<Vector2> rectScreenCenterGetter;

		private Vector2 centerBuffer;
		private Vector2 sizeBuffer;

		public Vector2 rectSize {get{return rectSizeGetter();}}
		public Vector2 rectScreenCenter {get{return rectScreenCenterGetter();}}

		public TutorialShadowTargeter(RectTransform root, Camera mainCamera) {
			this.root = root;
			this.mainCamera = mainCamera;
		}

		public void SetTarget(IWorldPositionProvider provider, Vector2 targetSize, Vector2 targetOffset) {
			// The call stack is captured here so an exception thrown later inside the closure can
			// be logged with the place that set the target.
			dbgSetTargetStack = UnityEngine.StackTraceUtility.ExtractStackTrace();

			rectScreenCenterGetter = delegate
			{
				try{
					Vector3 position = provider.GetWorldPosition();
					Vector2 size = root == null ? Vector2.zero : root.rect.size;
					// Viewport coordinates run from 0 to 1, so scaling by the root size gives a
					// position measured from the root's lower-left corner; viewport (0.5,0.25) in
					// a 1080x1920 root becomes (540,480). targetSize is used unchanged as the
					// half-size.
					Vector2 calculatedCenter = (Vector2)mainCamera.WorldToViewportPoint(position);
					calculatedCenter.x *= size.x;
					calculatedCenter.y *= size.y;
					return calculatedCenter + targetOffset;

				}
				catch(Exception e){
					Debug.LogError(string.Format("TutorialShadowTargeter.SetTarget (Provider version). Call stack: \n{0}", dbgSetTargetStack));
					Debug.LogException(e);
					// On failure the center falls back to zero so layout can continue.
					return Vector2.zero;
				}
			};

			rectSizeGetter = delegate {
				return targetSize;
			};
		}
		public void SetTarget() {
			dbgSetTargetStack = UnityEngine.StackTraceUtility.ExtractStackTrace();

			rectScreenCenterGetter = delegate
			{
				try{
					Vector3 position = new Vector3(0,0,0);
					Vector2 size = new Vector2(0,0);
					Vector2 calculatedCenter = (Vector2)mainCamera.WorldToViewportPoint(position);
					calculatedCenter.x *= size.x;
					calculatedCenter.y *= size.y;
					return calculatedCenter;

				}
				catch(Exception e){
					Debug.LogError(string.Format("TutorialShadowTargeter.SetTarget (No params version). Call stack: \n{0}", dbgSetTargetStack));
					Debug.LogException(e);
					return Vector2.zero;
				}
			};

			rectSizeGetter = delegate {
				return new Vector2(0, 0);
			};
		}
		public void SetTarget(RectTransform rectTransform, Vector2 offset) {
			dbgSetTargetStack = UnityEngine.StackTraceUtility.ExtractStackTrace();

			rectScreenCenterGetter = delegate
			{
				try{
					Vector3 worldCenter = rectTransform.TransformPoint(rectTransform.rect.center);
					// InverseTransformPoint gives a position relative to the root's pivot; adding
					// half the root size moves the origin to the lower-left corner when that pivot
					// is centered. A null root yields zero before the offset is added.
					Vector2 localCenter = root == null ? Vector2.zero : (Vector2)(root.InverseTransformPoint(worldCenter)) + root.rect.size / 2;
					Vector2 calculatedCenter = localCenter + offset;
					return calculatedCenter;

				}
				catch(Exception e){
					Debug.LogError(string.Format("TutorialShadowTargeter.SetTarget (RectTransform version). Call stack: \n{0}", dbgSetTargetStack));
					Debug.LogException(e);
					return Vector2.zero;
				}
			};

			rectSizeGetter = delegate {
				// Half of the target rect's size, matching the half-size convention in
				// UpdateShadowRect.
				return rectTransform.rect.size / 2;
			};
		}

		string dbgSetTargetStack = string.Empty;




		/// <summary>
		/// Evaluates both closures once per call and stores the results, so it returns true only on
		/// the first call after a change. The buffers start at zero, so a first target with zero
		/// center and zero size counts as unchanged.
		/// </summary>
		public bool WasUpdated() {

			Vector2 rectCenter = rectScreenCenter;
			Vector2 rectSize = this.rectSize;

			if (centerBuffer != rectCenter || sizeBuffer != rectSize) {
				centerBuffer = rectCenter;
				sizeBuffer = rectSize;
				return true;
			}

			return false;
		}

	}
}

}
