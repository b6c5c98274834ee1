/*
 * Tracks which UI window is current and switches between windows of two kinds: views registered up
 * front through AddWindow and kept in a dictionary by type, and prefab windows that ShowWindowById
 * creates on demand and later destroys. Each window reports back through its OnShow_WndManager and
 * OnHide_WndManager hooks, and these lead into OnShow. OnShow hides or shows the registered views,
 * may destroy created windows, sets the HUD modal flags and the overhead canvas, raises the open
 * and close events, logs analytics and updates the camera state. A recursion flag drops nested
 * switches, and PreventWindowClose freezes switching and background clicks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.View.UI
{
    public class WindowManager
    {
        private Canvas _overheadUICanvas;
        private HUD.HUD _hud;
        
        private GUIRoot gui;
        
        /// <summary>
        /// Set only while OnShow applies its side effects; any show or hide request that arrives
        /// during that time is logged and dropped.
        /// </summary>
        private bool recursionShowGuard;
        /// <summary>
        /// While true, OnShow and OnBackgroundClick return at once, so the current window can be
        /// neither replaced nor dismissed through them.
        /// </summary>
        private bool preventWindowClose;
        
        /// <summary>
        /// Raised by OnShow only when a real window opens, with that window's isModal and
        /// hideOverhead values.
        /// </summary>
        public event OnWindowOpened_Delegate OnWindowOpened_Callback;
        public event OnWindowOpened_Delegate2 OnWindowOpenedEvent;
        /// <summary>
        /// Raised at the very end of OnShow with the type that was current before, whenever that
        /// type was not NoWindow.
        /// </summary>
        public event OnWindowClose_Delegate OnWindowCloseEvent;

        public HUD.HUD hud
        {
            get { return _hud;}
        }

        /// <summary>
        /// Registered views are found by type. Otherwise it returns the newest created window of
        /// the current type, or the first created window if none of them matches.
        /// </summary>
        public UIBaseView CurrentWindow
        {
            get
            {
                if (curType is WindowTypes.NoWindow)
                {
                    return null;
                }

                if (wnds.ContainsKey(curType))
                {
                    return wnds[curType];
                }
                else
                {
                    if (openWindowsFromResources.Any())
                    {
                        return openWindowsFromResources.LastOrDefault(w => w.Type.Equals(curType)) ?? openWindowsFromResources.First();
                    }
                    else
                    {
                        return null;
                    }
                }
                
            }
        }

        /// <summary>
        /// While inEditMode is set, OnShow ignores requests for every type other than PopUp and
        /// NoWindow.
        /// </summary>
        public TStates states;

        public void SetGuiRoot(GUIRoot gui_)
        {
            gui = gui_;
        }

        [Inject] public IAnalytics Analytics { get; set; }
        [Inject] public IWindowPrefabProvider WindowPrefabProvider { get; set; }

        public struct TStates
        {
            public bool inEditMode { get; set; }
            
            public void Reset()
            {
                inEditMode = false;
            }
        }
        
        /// <summary>
        /// Write-only; if no canvas was supplied, it logs an error instead of throwing.
        /// </summary>
        private bool overheadUIOn
        {
            set
            {
                if (_overheadUICanvas != null)
                {
                    _overheadUICanvas.enabled = value;
                }
                else
                {
                    Debug.LogError("OverheadUI not connected to WindowManager");
                }
            }
        }

        /// <summary>
        /// One view per type; these are only shown or hidden, never destroyed by this class.
        /// </summary>
        Dictionary<WindowType, UIBaseView> wnds = new Dictionary<WindowType, UIBaseView>();
        /// <summary>
        /// Windows created from prefabs, in creation order; Close and CloseWindows destroy entries
        /// and then replace the list with a filtered copy.
        /// </summary>
        private List<Windows.General.Window> openWindowsFromResources = new List<Windows.General.Window>();

        private Transform windowsParent;
        private Transform popupsParent;

        /// <summary>
        /// Starts as NoWindow, so CurrentWindow is null until something is shown.
        /// </summary>
        WindowType curType = new WindowTypes.NoWindow();
        
        public WindowManager(Canvas overheadUICanvas, HUD.HUD hudObj, GUIRoot gui, Transform windowsParent, Transform popupsParent)
        {
            this.gui = gui;
            this.windowsParent = windowsParent;
            this.popupsParent = popupsParent;
            _overheadUICanvas = overheadUICanvas;
            _hud = hudObj;
        }

        /// <summary>
        /// If the requested type is already current and that window supports updates, the new
        /// options are pushed into it instead of reopening it; otherwise an unregistered type is
        /// created from its prefab, and a registered one is shown directly.
        /// </summary>
        public void ShowWindowById(WindowType id, IWindowOptions options = null, bool show = true)
        {
            if (curType.Equals(id) && CurrentWindow is Windows.General.Window currentWindow && currentWindow != null && currentWindow.SupportsUpdate)
            {
                currentWindow.UpdateWithOptions(options);
                return;
            }

            Debug.Log($"Showing {id}");
            
            if (!wnds.ContainsKey(id))
            {
                var resourcesWindow = WindowPrefabProvider.GetWindowById(id);
                
                Transform windowParent;
                // Windows meant for the global UI go under a container found by its scene path;
                // the rest go under the popups or windows parent depending on IsPopUp.
                if (resourcesWindow.ShowOnGlobalUi)
                {
                    windowParent = GameObject.Find("Global UI/Windows").transform;
                }
                else
                {
                    windowParent = resourcesWindow.IsPopUp ? popupsParent : windowsParent;
                }

                var wnd = UnityEngine.Object.Instantiate(resourcesWindow, windowParent);
                wnd.OnShow_WndManager = () => OnShow(wnd);

                // Hiding a window flagged CloseAllOnHide returns to the no-window state; any other
                // window only destroys the created windows of its own type through Close.
                wnd.OnHide_WndManager = wnd.CloseAllOnHide
                    ? (Action) OnShowDefault
                    : delegate { Close(wnd.Type); };

                // The instance starts at zero scale and is added to the list before
                // ShowWithOptions runs 0.05 s later, so it is already tracked when its show hook
                // reaches OnShow.
                wnd.transform.localScale = Vector3.zero;
                openWindowsFromResources.Add(wnd);
                
                DOVirtual.DelayedCall(0.05f, () => wnd.ShowWithOptions(options));
            }
            else
            {
                var window = wnds[id];
                var wnd = window as Windows.General.Window;
                if (wnd != null)
                {
                    wnd.ShowWithOptions(options);
                }
                else
                {
                    // The show argument is used only on this path, for registered views that are
                    // not Window components.
                    window.Show(show);
                }
            }
        }

        /// <summary>
        /// Plain views and windows flagged NeedPreloadOnStart stay active, and other Window
        /// components are deactivated; a second view for a type already registered is logged and
        /// left out, though its active state has already been set.
        /// </summary>
        public void AddWindow(WindowType id, MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            var windowFromResources = mb.GetComponent<Windows.General.Window>();
            go.SetActive(windowFromResources == null || windowFromResources.NeedPreloadOnStart);
            UIBaseView view = go.GetComponent<UIBaseView>();
            if (view != null)
            {
                view.OnShow_WndManager = () => OnShow(view);
                view.OnHide_WndManager = () => OnShowDefault();

                if (!wnds.ContainsKey(id))
                {
                    wnds.Add(id, view);
                }
                else
                {
                    Debug.LogError(
                        $"Cannot have two windows with same type {id}. The first one is {wnds[id].gameObject.name}, second: {mb.gameObject.name}");
                }
            }
            else
            {
                Debug.LogError($"WindowManager: object not inherited from UIBaseView");
            }
        }

        /// <summary>
        /// A null window or a NoWindow type means return to the no-window state.
        /// </summary>
        void OnShow(UIBaseView window)
        {
            var windowType = window?.Type ?? new WindowTypes.NoWindow();

            if (preventWindowClose)
            {
                return;
            }
            
            if (recursionShowGuard)
            {
                if (windowType is WindowTypes.NoWindow)
                {
                    Debug.LogFormat("Show/Hide recursion, request to hide windows is ignored! Stack:\n\n.{0}",
                        StackTraceUtility.ExtractStackTrace());
                }
                else
                {
                    Debug.LogWarningFormat("Show/Hide recursion, request to show {0} is ignored! Stack:\n\n.{1}",
                        windowType, StackTraceUtility.ExtractStackTrace());
                }

                return;
            }


            // The guard is not set yet, so a rejected request leaves all state unchanged.
            if (states.inEditMode && windowType.IsNot<WindowTypes.PopUp>() &&
                windowType.IsNot<WindowTypes.NoWindow>())
            {
                return;
            }


            // Set before any side effects, so that hooks fired by ShowHideInternal or BeforeClose
            // which call back into OnShow are ignored.
            recursionShowGuard = true;

            hud.wndMode = windowType.IsNot<WindowTypes.NoWindow>();
            
            var prevType = curType;
            if (curType.IsNot<WindowTypes.NoWindow>())
            {
                // Let windows know that they are closing.
                curType = new WindowTypes.NoWindow();
            }

            // Each registered view is shown if its type matches and hidden otherwise, except
            // TutorialMsg views, whose visibility is left as it is.
            foreach (var wnd in wnds)
            {
                if (wnd.Key is WindowTypes.TutorialMsg)
                    continue;

                wnd.Value.ShowHideInternal(wnd.Key.Equals(windowType));
            }

            // With a null window, every created window is destroyed; if the new window has
            // CloseAllOnShow false, all of them stay open.
            CloseWindows(window);

            if (windowType is WindowTypes.NoWindow)
            {
                hud.modalMode = false;
                hud.modalModeTutorial = false;
                hud.modalModeConfirm = false;

                overheadUIOn = true;

                CameraController.instance.UnstashIfStashed();
            }
            else
            {
                // For created windows the modal and overhead flags are read from the prefab the
                // provider returns, not from the live instance.
                var newWindow = wnds.ContainsKey(windowType) ? wnds[windowType] : WindowPrefabProvider.GetWindowById(windowType);

                // PopUp and BuyWithResources use confirm mode; TutorialMsg then overrides all
                // three flags to tutorial mode only.
                if (windowType is WindowTypes.PopUp || windowType is WindowTypes.BuyWithResources)
                {
                    hud.modalModeConfirm = true;
                    hud.modalMode = false;
                }
                else
                {
                    hud.modalMode = newWindow.isModal;
                }

                if (windowType is WindowTypes.TutorialMsg)
                {
                    hud.modalMode = false;
                    hud.modalModeTutorial = true;
                    hud.modalModeConfirm = false;
                }

                overheadUIOn = !newWindow.hideOverhead;

                OnWindowOpened_Callback?.Invoke(newWindow.isModal, newWindow.hideOverhead);
                OnWindowOpenedEvent?.Invoke(windowType, newWindow);

                Sound.instance.WindowOpen(1f);


                Analytics.DetailedGameEvent("Window Open", "Window Name", windowType.ToString());

            }

            // Assigned only after the side effects, so while they run GetCurrentType returns
            // NoWindow.
            curType = windowType;
            CameraReaction();
            recursionShowGuard = false;

            // Raised after the guard is cleared, so a handler can open another window.
            if (prevType.IsNot<WindowTypes.NoWindow>())
            {
                OnWindowCloseEvent?.Invoke(prevType);
            }
        }

        public WindowType GetCurrentType()
        {
            return curType;
        }

        /// <summary>
        /// The first CloseWindows call runs even when OnShow then returns early because of
        /// preventWindowClose or the guard, so created windows are still destroyed.
        /// </summary>
        public void OnShowDefault()
        {
            CloseWindows();
            OnShow(null);
            hud.RequestUpdateHUD();
        }


        /// <summary>
        /// After 0.02 s, destroys every created window of the given type and clears the camera's
        /// windowOpened flag.
        /// </summary>
        void Close(WindowType type)
        {
            DOVirtual.DelayedCall(0.02f, () =>
            {
                var windowsList = openWindowsFromResources.ToList();
                // The original list is iterated while removals go to the copy, which avoids
                // changing the collection being enumerated.
                foreach (var windowFromResources in openWindowsFromResources)
                {
                    if (windowFromResources.Type.Equals(type))
                    {
                        windowFromResources.BeforeClose();
                        UnityEngine.Object.Destroy(windowFromResources.gameObject);
                        windowsList.Remove(windowFromResources);
                    }
                }

                openWindowsFromResources = windowsList;
                
                var camera = Camera.main?.GetComponent<CameraController>();
                if (camera != null)
                    camera.states.windowOpened = false;
            });
            }

        /// <summary>
        /// Destroys all created windows except those of except's type; an except window with
        /// CloseAllOnShow false skips closing entirely.
        /// </summary>
        private void CloseWindows(UIBaseView except = null)
        {
            if (except != null && !except.CloseAllOnShow)
            {
                return;
            }

            var alwaysExcept = except?.Type ?? new WindowTypes.NoWindow();
            
            var windowsList = openWindowsFromResources.ToList();
            foreach (var windowFromResources in openWindowsFromResources)
            {
                if (!windowFromResources.Type.Equals(alwaysExcept))
                {
                    windowFromResources.BeforeClose();
                    UnityEngine.Object.Destroy(windowFromResources.gameObject);
                    windowsList.Remove(windowFromResources);
                }
            }
            
            openWindowsFromResources = windowsList;
        }



        /// <summary>
        /// Puts the UI into the no-window state: registered views other than tutorials are hidden,
        /// created windows are destroyed and the HUD modal flags are cleared.
        /// </summary>
        public void InitialShow()
        {
            OnShow(null);
        }

        /// <summary>
        /// Forwards the click to the registered view of the current type and to the newest created
        /// window of that type, if either exists.
        /// </summary>
        public void OnBackgroundClick()
        {
            if (preventWindowClose)
            {
                return;
            }
            
            if (curType.IsNot<WindowTypes.NoWindow>())
            {
                if (wnds.ContainsKey(curType))
                {
                    wnds[curType].OnBackgroundClick();
                }

                openWindowsFromResources.LastOrDefault(window => window.Type.Equals(curType))?.OnBackgroundClick();
            }
        }

        private void CameraReaction()
        {
            var camera = Camera.main?.GetComponent<CameraController>();
            if (camera == null)
                return;

            // For example, a current type of GymCustomize leaves windowOpened false, as NoWindow,
            // VisitorQuests, BuyWithResources and SportsmansList also do.
            camera.states.windowOpened = curType.IsNot<WindowTypes.NoWindow>() && curType.IsNot<WindowTypes.VisitorQuests>()
                && curType.IsNot<WindowTypes.BuyWithResources>()
                && curType.IsNot<WindowTypes.GymCustomize>()
                && curType.IsNot<WindowTypes.SportsmansList>();
        }

        /// <summary>
        /// Passing true turns off button processing on every registered view; created windows are
        /// not affected.
        /// </summary>
        public void SetIgnoreButtonHandlingMode(bool enabled)
        {
            foreach (var wnd in wnds)
            {
                wnd.Value.enableProcessButtonHandles = !enabled;
            }
        }

        public void PreventWindowClose(bool val)
        {
            preventWindowClose = val;
        }
    }
}
