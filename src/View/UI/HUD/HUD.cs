/*
 * Root of the heads-up display. At wake it caches every HudElement beneath it along with the named
 * panels, back button and focus points, and it offers lookup, show and suspend helpers over that
 * cache. Mode changes go through the nested strategy, which blocks them while a global view is
 * active and remembers the mode to restore afterwards. A full redraw happens at once on a real
 * mode change, or at most once per frame in LateUpdate after the game starts or a request arrives.
 * CustomDefaultView, when set, replaces the default show-all redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.HUD.Elements;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.HUD.ExerciseSelector;
using GalraLio.MyGym.View.UI.HUD.PersonPanel;
using GalraLio.MyGym.View.UI.HUD.Skip;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD
{
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/View/UI/HUD/HUD")]
	public class HUD : UIGenericMonoBehaviourView
	{
		public Button btnBack { get; private set; }
		public event Action OnBackgroundClick;
		public HUDMode Mode => hudMode;

		/// <summary>
		/// Starts as Club, so a first request for Club is ignored by SetHUDMode.
		/// </summary>
		private HUDMode hudMode = HUDMode.Club;
		public string sportsmenCount { set { genericView.SetText("sportsmenCout", value); } }
		public bool modalMode { set { genericView.SetActive("imgModalBkg", value); } }
		public bool modalModeTutorial { set { genericView.SetActive("imgModalBkgTutorial", value); } }
		public bool modalModeConfirm { set { genericView.SetActive("imgModalBkgConfirm", value); } }
		public bool wndMode { get; set; }
		public HUDPersonPanel personPanel { get; private set; }
		public SportsmanPanel sportsmanPanel { get; private set; }
		public ExerciseSelectorPanel exerciseSelectorPanel { get; private set; }
		public SkipPanel skipPanel { get; private set; }
		public RectTransform focusPointLeftMiddle { get; private set; }
		public RectTransform focusPointLeft025 { get; private set; }
		public RectTransform focusPointRightMiddle { get; private set; }
		public RectTransform focusPointRight025 { get; private set; }
		[Inject]
		public GameStarted GameStarted { get; set; }
		[Inject]
		public Game Game { get; set; }
		
		/// <summary>
		/// True while either bottom sliding panel is open.
		/// </summary>
		public bool IsSomeBottomSlidingPanelActive => exerciseSelectorPanel.IsShown || skipPanel.IsShown;
		List<HudElement> elements;
		public HudModeSelectStrategy ModeSelectStrategy { get; private set; }
		public System.Action CustomDefaultView;
		
		protected override void Awake()
		{
			base.Awake();
			// Inactive children are included. Elements created later are not in the list, so Get,
			// ShowAll and SuspendAll never see them.
			elements = GetComponentsInChildren<HudElement>(true).ToList();
			
			var botRight = transform.Find("BotRight");
			btnBack = botRight.GetComponentInChild<Button>("BtnBack");
			personPanel = transform.GetComponentInChild<HUDPersonPanel>("PersonPanel");
			sportsmanPanel = transform.GetComponentInChild<SportsmanPanel>("SportsmenPanel");
			exerciseSelectorPanel = transform.GetComponentInChild<ExerciseSelectorPanel>("ExerciseSelectorPanel");
			skipPanel = transform.GetComponentInChild<SkipPanel>("SkipPanel");
			focusPointLeftMiddle = transform.Find("FocusPointLeftMiddle") as RectTransform;
			focusPointLeft025 = transform.Find("FocusPointLeft025") as RectTransform;
			focusPointRightMiddle = transform.Find("FocusPointRightMiddle") as RectTransform;
			focusPointRight025 = transform.Find("FocusPointRight025") as RectTransform;
			
			// Only the plain and tutorial modal backgrounds forward clicks; the confirm background
			// is not bound.
			BindBackgroundClick("imgModalBkg");
			BindBackgroundClick("imgModalBkgTutorial");

			ModeSelectStrategy = new HudModeSelectStrategy(this);
		}

		protected override void Start()
		{
			base.Start();
			// AddOnce means only the first game start queues the initial HUD update for
			// LateUpdate.
			GameStarted.AddOnce(OnGameStarted);
		}
        
        private void OnGameStarted(bool isInitialSave = false)
        {
            hudUpdateRequested = true;
        }

        /// <summary>
        /// Guards HUD mode changes around a global view. While one is active, SetNone and SetEdit
        /// are ignored and the HUD stays in None.
        /// </summary>
        public class HudModeSelectStrategy
        {
            HUD hud;
            HUDMode modeBehindGlobalView;
            private bool IsInGlobalView { get; set; }

            public HudModeSelectStrategy(HUD hud)
            {
                this.hud = hud;
            }

            public void SetNone(bool value)
            {
                if (IsInGlobalView)
                {
                    return;
                }
                
                if (value)
                {
                    hud.SetHUDMode(HUDMode.None);
                }
                else
                {
                    hud.SetHUDMode(HUDMode.Club);
                }
            }
                        
            public void SetEdit(bool value)
            {
                if (IsInGlobalView)
                {
                    return;
                }
                
                if (value)
                {
                    hud.SetHUDMode(HUDMode.Editing);
                }
                else
                {
                    hud.SetHUDMode(HUDMode.Club);
                }
            }

            public void SetGlobalView(bool value)
            {
                IsInGlobalView = value;
                
                if (!value)
                {
                    hud.SetHUDMode(modeBehindGlobalView);
                }
                else
                {
                    // The mode in force on entry is saved and restored when the global view is
                    // left.
                    modeBehindGlobalView = hud.Mode;
                    hud.SetHUDMode(HUDMode.None);
                }
            }

            public void TryToBlatanlySetHudModeTo(HUDMode mode)
            {
                // Editing is routed through SetEdit, so during a global view it is dropped and the
                // saved mode stays unchanged.
                if (mode == HUDMode.Editing)
                {
                    SetEdit(true);
                    Debug.LogWarning("God damn. Use SetEdit next time!");
                    return;
                }
                
                // Other modes become the restore target. For example, Club requested during a
                // global view keeps the HUD in None until SetGlobalView(false) applies Club.
                modeBehindGlobalView = mode;
                if (!IsInGlobalView)
                {
                    hud.SetHUDMode(mode);
                }
            }
        }

        void BindBackgroundClick(string component)
        {
            var trigger = genericView.GetComponent<EventTrigger>(component);
            var entry = new EventTrigger.Entry {eventID = EventTriggerType.PointerClick};
            entry.callback.AddListener((eventData) => { BackgroundClick(); });
            trigger.triggers.Add(entry);
        }

        public void ShowAll(bool show = true)
        {
            foreach (var element in elements)
            {
                element.TryShow(show);
            }
        }

        public T Get<T>() where T : HudElement
        {
            // First throws when no element of type T was cached.
            return elements.OfType<T>().First();
        }

        public List<T> GetAll<T>() where T : HudElement
        {
            return elements.OfType<T>().ToList();
        }

        public HudWindowOpener GetWindowOpener(WindowType type)
        {
            // Likewise throws when no cached opener matches the window type.
            return elements.OfType<HudWindowOpener>().First(opener => opener.Type.Equals(type));
        }

        public void BackgroundClick()
        {
            if (OnBackgroundClick == null) return;
            OnBackgroundClick();
        }

        void SetHUDMode(HUDMode mode)
        {
            // Repeating the current mode does nothing, so no redraw happens.
            if (mode == hudMode)
            {
                return;
            }
            
            hudMode = mode;
            // Mode changes redraw immediately instead of waiting for LateUpdate.
            DoUpdateHUD();
        }

        bool hudUpdateRequested;
        
        public void RequestUpdateHUD()
        {
            // Requests made before the game has started are dropped; the GameStarted handler
            // queues the first update.
            if (Game.HasStarted)
            {
                hudUpdateRequested = true;
            }
        }

        [UsedImplicitly]
        private void LateUpdate()
        {
            // Several requests in one frame collapse into a single redraw here.
            if (hudUpdateRequested)
            {
                hudUpdateRequested = false;
                DoUpdateHUD();
            }
        }

        private void DoUpdateHUD()
        {
            if (CustomDefaultView == null)
                ShowAll(true);
            else
                CustomDefaultView();
        }

        public void SuspendAll(bool value)
        {
            foreach (var hudElement in elements)
            {
                // Applied to every cached element; elements outside the cache are untouched.
                hudElement.IsSuspended = value;
            }
        }
    }
}
