/*
 * Base for UI windows: Show(bool) notifies the window manager hooks and runs an opening scale
 * tween, while ShowHideInternal does the actual activation and fires OnShow/OnHide, which call the
 * per-window callbacks and UnityEvents. Close buttons, a background-click input handler and the
 * EventSystem cancel action all lead to Hide. A GUIRoot, found once by object name, is shared by
 * every view and supplies the tween defaults and the window list. Static helpers instantiate
 * prefabs with aliases, and the scroll helpers position the first ScrollRect found among the
 * children.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using GalraLio.MyGym.View.Actions;

namespace GalraLio.MyGym.View.UI.Base
{
    /// <summary>
    /// Parent of View-components.<para></para>
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class UIBaseView : UIGenericMonoBehaviour, ICancelHandler, IWindowTypeProvider
    {
        public bool isModal = false;
        public bool hideOverhead = false;
        public UnityEvent OnShowHandler;
        public UnityEvent OnHideHandler;

        /// <summary>
        /// Run from Show(bool), and on show before the tween starts; the _Callback actions and
        /// UnityEvents below run later, from OnShow/OnHide.
        /// </summary>
        public Action OnShow_WndManager, OnHide_WndManager;
        public Action OnShow_Callback, OnHide_Callback;
        public Action OnUpdateContentOnShow_Callback, OnClosedByUserClick_Callback;

        public event Action onShowByCityClick;


        /// <summary> Тип окна .<para></para></summary>
        public abstract WindowType Type { get; }

        /// <summary>
        /// Uses activeSelf, so this is true even while a parent object is inactive.
        /// </summary>
        public bool isVisible { get { return gameObject.activeSelf; } }

        public virtual bool CloseAllOnHide { get { return true; } }
        public virtual bool CloseAllOnShow { get { return true; } }

        public bool autoBindCloseButton = true;

        [HideInInspector]
        public bool enableProcessButtonHandles = true;

        /// <summary>
        /// Static, so one cached GUIRoot is shared by every view; the getter looks it up by the
        /// object name "_GUIRoot" only while the cache compares equal to null, which includes after
        /// that object is destroyed.
        /// </summary>
        private static GUIRoot guiRoot_;

        protected GUIRoot guiRoot
        {
            get
            {
                if (guiRoot_ == null)
                    guiRoot_ = GameObject.Find("_GUIRoot").GetComponent<GUIRoot>();
                return guiRoot_;
            }
        }

        /// <summary> Запретить закрытие при переходе по Back button.<para></para></summary>
        public void PreventWindowClose(bool val)
        {
            guiRoot.windows.PreventWindowClose(val);
        }


        protected virtual void Awake()
        {
            // Subclasses that override Awake must call base.Awake, or the close buttons are not
            // wired.
            if (autoBindCloseButton)
                BindCloseButton();
        }

        protected virtual void Start()
        {
            var inputHandler = GetComponent<ButtonInputHandler>();
            if (inputHandler)
            {
                inputHandler.onButtonUp.AddListener(() =>
                {
                    // The flag is read at click time, so clearing it after Start still blocks
                    // closing by background click.
                    if (enableProcessButtonHandles)
                        OnBackgroundClick();
                });
            }
        }

        [UsedImplicitly]
        public void ShowByCityClick()
        {
            if (onShowByCityClick == null)
                return;

            onShowByCityClick();
        }

        public void Show()
        {
            Show(true);
        }

        public virtual void Show(bool show)
        {
            if (show)
            {
                if (OnShow_WndManager != null)
                    OnShow_WndManager();

                // Scale starts at zero and tweens to one; a window's own TweenType wins over
                // guiRoot.windowOpeningType, and notUsed gives a zero duration so the window
                // appears at full size at once. Show never activates the object itself.
                var rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform.localScale = Vector3.zero;
                var window = GetComponent<Window>();
                LeanTweenType tweenType = window != null && window.TweenType.HasValue
                    ? window.TweenType.Value
                    : guiRoot.windowOpeningType;
                LeanTween.scale(rectTransform, Vector3.one, tweenType != LeanTweenType.notUsed ? guiRoot.windowOpeningTime : 0f).setEase(tweenType);
            }
            else
            {
                if (OnHide_WndManager != null)
                    OnHide_WndManager();
            }
        }


        public void ShowHideInternal(bool show)
        {
            bool prevState = gameObject.activeSelf;
            // Acting only on a change means repeated calls with the same state do not fire OnShow
            // or OnHide twice.
            if (prevState != show)
            {
                gameObject.SetActive(show);
                if (show)
                    OnShow();
                else
                    OnHide();
            }
        }

        /// <summary>
        /// Скрыть окно.<para></para>
        /// </summary>
        public void Hide()
        {
            Show(false);
        }

        public virtual void OnBackgroundClick()
        {
            Debug.Log("Background click!");
            // Fired before Hide, so the callback sees the window while it is still shown.
            if (OnClosedByUserClick_Callback != null)
            {
                OnClosedByUserClick_Callback();
            }

            Hide();
        }

        protected void BindCloseButton()
        {
            // The Button on every descendant named "BtnClose" is routed to OnBackgroundClick, so a
            // click runs the user-close callback and then Hide.
            IEnumerable<Transform> childsWithName = transform.FindDeepChilds("BtnClose");
            foreach (Transform child in childsWithName)
            {
                var button = child.GetComponent<UnityEngine.UI.Button>();
                button.onClick.AddListener(new UnityAction(OnBackgroundClick));
            }

            // gen view closeButton should be "btnClose" name!
            if (genericView != null && genericView.itemsDic.ContainsKey("btnClose"))
            {
                genericView.SetButtonCallback("btnClose", OnBackgroundClick);
            }
        }

        /// <summary> Дядя может применять спец эффекты .<para></para></summary>
        protected virtual void OnShow()
        {
            // Order on show: content refresh first, then the show callback, then the inspector
            // UnityEvent.
            if (OnUpdateContentOnShow_Callback != null)
                OnUpdateContentOnShow_Callback();

            if (OnShow_Callback != null)
                OnShow_Callback();

            if (OnShowHandler != null)
                OnShowHandler.Invoke();
        }

        /// <summary> Дядя может применять спец эффекты .<para></para></summary>
        protected virtual void OnHide()
        {
            if (OnHide_Callback != null)
                OnHide_Callback();

            if (OnHideHandler != null)
                OnHideHandler.Invoke();
        }


        /// <summary> Несмотря на то что Escape имеет код 27, он относиться к цифровой клавиатуре. </summary>
        void ICancelHandler.OnCancel(BaseEventData eventData)
        {
            // Explicit interface method invoked by the EventSystem cancel action on the selected
            // object; it closes the window through Hide.
            Debug.Log("OnCancel");
            Hide();
        }

        public static GameObject InstantiatePrefab(GameObject prefab, Transform parent, string name, float scale = 1f)
        {
            var go = Instantiate(prefab) as GameObject;
            // Passing false for worldPositionStays keeps the prefab's local layout under the new
            // parent; scale is then set uniformly, e.g. 0.5 gives (0.5, 0.5, 0.5).
            go.transform.SetParent(parent, false);
            go.transform.localScale = Vector3.one * scale;
            go.name = name;
            return go;
        }

        public static T InstantiatePrefab<T>(GameObject prefab, Transform parent, string name, float scale = 1f)
        {
            if (prefab == null)
            {
                Debug.LogErrorFormat("UIBaseView : can't instantiate prefab '{1}' on parent '{0}'.", parent.name, name);
            }

            var go = InstantiatePrefab(prefab, parent, name, scale);
            // The requested name is copied into the alias of a UIGenericView and of a
            // UIGenericViewItem on the new root, if present, before the T component is returned.
            var gv = go.GetComponent<UIGenericView>();
            if (gv != null)
            {
                gv.alias = name;
            }

            var gvi = go.GetComponent<UIGenericViewItem>();
            if (gvi != null)
            {
                gvi.alias = name;
            }

            return go.GetComponent<T>();
        }

        public void CenterScrollToItem(RectTransform obj)
        {
            var scrollRect = GetComponentInChildren<ScrollRect>();
            if (scrollRect)
            {
                var viewPort = scrollRect.transform as RectTransform;
                // With 10 content children, hack is 1/10/1.15 ≈ 0.087; for anchorMin.y 0,
                // anchoredPosition.y -300 and sibling index 4, pos = 300 + 0.4 = 300.4, then
                // 0.3004 after the division by 1000, and 1 - 0.3004 + 0.087 ≈ 0.787 after clamping
                // to 0..1.
                var hack = 1.0f / scrollRect.content.transform.childCount / 1.15f;
                float pos = viewPort.anchorMin.y - obj.anchoredPosition.y;
                pos += (float)obj.transform.GetSiblingIndex() / scrollRect.content.transform.childCount;
                pos /= 1000;
                pos = Mathf.Clamp01(1.0f - pos + hack);
                ScrollToNormalizedPos(pos);
            }
        }

        private void ScrollToNormalizedPos(float normalizedPosition)
        {
            var scrollRect = GetComponentInChildren<ScrollRect>();
            if (scrollRect == null)
            {
                Debug.LogError("ScrollToNormalizedPos : no ScrollRect found");
                return;
            }

            // A vertical ScrollRect gets only its vertical position; the horizontal position is
            // set only when vertical scrolling is off.
            if (scrollRect.vertical)
            {
                scrollRect.verticalNormalizedPosition = normalizedPosition;
                return;
            }
            scrollRect.horizontalNormalizedPosition = normalizedPosition;
        }

        protected Transform DefaultItemsRoot()
        {
            // 1) try find items root in gen view
            if (genericView != null)
            {
                // The generic view's "items" entry wins; otherwise the fixed path Items/Scroll
                // View/Viewport/Content under this object is used.
                var itemsGenericRoot = genericView.GetTransform("items", true);
                if (itemsGenericRoot != null)
                {
                    return itemsGenericRoot;
                }
            }

            // 2) try find hardcoded
            return transform.Find("Items").Find("Scroll View").Find("Viewport").Find("Content");
        }
    }
}
