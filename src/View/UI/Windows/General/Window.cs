/*
 * Defines a three-layer window hierarchy over UIBaseView. The base Window has display flags and
 * default handlers: options are rejected with an error log, and updates throw unless
 * SupportsUpdate is true. Window<TViewModel> finds its view model on the same GameObject in Awake
 * and hides itself when that view model raises Close. Window<TViewModel, TOptions> casts the
 * options to its own type, falling back to DefaultOptions on null, and shows the window. A
 * coroutine then parses the options, waits a frame, checks the layout and syncs the network state.
 * UpdateableWindow enables updates and routes them to ParseUpdatedOptions through the same cast.
 */
using System.Collections;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows.General
{
    public abstract class Window : UIBaseView
    {
        protected Window() :  base()
        {}
        
        /// <summary>
        /// This property is not virtual, so every window reports false.
        /// </summary>
        public bool NeedPreloadOnStart => false;
        
        public virtual LeanTweenType? TweenType => null;
        
        public virtual bool IsPopUp => false;
        
        public virtual bool SupportsUpdate => false;

        public virtual bool ShowOnGlobalUi => false;

        public virtual void ShowWithOptions(IWindowOptions options)
        {
            Debug.LogError($"Window {this} can not parse any options, use Window<T> instead");
        }

        protected virtual void CheckLayout()
        {
        }

        /// <summary>
        /// By default, cancelling behaves exactly like a click on the background.
        /// </summary>
        public virtual void OnCancelPressed()
        {
            OnBackgroundClick();
        }

        public virtual void BeforeClose()
        {
        }

        /// <summary>
        /// The base version only guards. It throws for any window that has not overridden
        /// SupportsUpdate to true, and UpdateableWindow overrides both members.
        /// </summary>
        public virtual void UpdateWithOptions(IWindowOptions options)
        {
            if (!SupportsUpdate)
                throw new System.NotSupportedException("This window does not support updates.");
        }
    }
    public abstract class Window<TViewModel> : Window 
        where TViewModel : WindowViewModel
    {
        protected TViewModel ViewModel;

        protected Window() :  base()
        {}
        
        /// <summary>
        /// Override this with false when a window can work without a view model. Awake then logs
        /// nothing and ViewModel stays null.
        /// </summary>
        protected virtual bool ViewModelRequired => true;

        protected override void Awake()
        {
            base.Awake();
            ViewModel = GetComponent<TViewModel>();
            if (ViewModel == null && ViewModelRequired)
            {
                Debug.LogError($"can not find ViewModel of type {typeof(TViewModel)} for  window {this}");
            }

            if (ViewModel != null)
            {
                // This subscription is paired with the removal in OnDestroy, so the view model
                // does not keep a handler for a destroyed window.
                ViewModel.Close += OnCloseRequested;
            }
        }
        private void OnCloseRequested()
        {
            // The user-close callback fires before Hide, so listeners run while the window is
            // still shown.
            OnClosedByUserClick_Callback?.Invoke();
            Hide();
        }
        private void OnDestroy()
        {
            if (ViewModel != null)
            {
                ViewModel.Close -= OnCloseRequested;
            }
        }

        /// <summary>
        /// At this layer the options are ignored and the window is only shown.
        /// </summary>
        public override void ShowWithOptions(IWindowOptions options)
        {
            Show();
        }
    }
    
    public abstract class Window<TViewModel, TOptions> : Window<TViewModel>
        where TViewModel : WindowViewModel 
        where TOptions : class, IWindowOptions
    {
        protected abstract TOptions DefaultOptions { get; }
        
        protected abstract void ParseOptions(TOptions options);

        protected Window() :  base()
        {
        }
        
        protected virtual bool NeedInitDealy => false;

        public override void ShowWithOptions(IWindowOptions options)
        {
            // If the options have the wrong type, an error is logged and the window is not shown
            // at all.
            if (!TryGetTypedOptions(options, out var typedOptions))
                return;
            
            Show();
            // StartCoroutine needs an active GameObject. If the window is inactive in the
            // hierarchy after Show, the options are not parsed and the layout and network checks
            // do not run.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(InitWindow(typedOptions));
            }
        }

        protected bool TryGetTypedOptions(IWindowOptions options, out TOptions typedOptions)
        {
            // Null means "use defaults", so callers may pass no options.
            if (options == null)
                options = DefaultOptions;

            typedOptions = options as TOptions;

            if (typedOptions == null)
            {
                Debug.LogError($"Error while opening window {Type}: options must have type {typeof(TOptions)} but have {options.GetType()}");
                return false;
            }

            return true;
        }

        private IEnumerator InitWindow(TOptions options)
        {
            // When the flag is set, parsing waits one frame after Show.
            if (NeedInitDealy) yield return null;
            
            ParseOptions(options);
            
            // CheckLayout and the network check run one frame after ParseOptions, never in the
            // same frame.
            yield return null;
            
            CheckLayout();
            // The null-conditional call is needed because ViewModel is null when ViewModelRequired
            // is false and no view model component exists.
            ViewModel?.CheckNetwork();
        }
    }
    
    public abstract class UpdateableWindow<TViewModel, TOptions> : Window<TViewModel, TOptions>
        where TViewModel : WindowViewModel 
        where TOptions : class, IWindowOptions
    {
        protected UpdateableWindow() : base()
        {}
        
        public override bool SupportsUpdate => true;

        /// <summary>
        /// There is no Show and no coroutine here. An update re-parses the options synchronously on
        /// a window that is already open.
        /// </summary>
        public override void UpdateWithOptions(IWindowOptions options)
        {
            if (!TryGetTypedOptions(options, out var typedOptions))
                return;
            
            ParseUpdatedOptions(typedOptions);
        }

        protected abstract void ParseUpdatedOptions(TOptions options);
    }
}
