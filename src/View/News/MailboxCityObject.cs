/*
 * Drives the mailbox object in the city scene. It places an overhead icon at the child transform
 * named "OverheadPos". Each time NewsUpdated is dispatched, it shows or hides that icon and sets
 * the animator flag to match whether the provider has unread news. The icon and animator change
 * only on a dispatch, not when the object starts.
 */
using System;
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Providers;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;

namespace GalraLio.MyGym.View.News
{
    public class MailboxCityObject : strange.extensions.mediation.impl.View
    {
        [Inject] public Game Game { get; set; }
        [Inject] public INewsProvider NewsProvider { get; set; }
        [Inject] public NewsUpdated NewsUpdated { get; set; }

        [SerializeField] protected GenericOverheadIcon.Holder iconHolder;

        public Action overheadUiAction
        {
            // Writes to the instantiated icon, so set it only after Awake has run
            // iconHolder.Instantiate.
            set => iconHolder.instance.onClick = value;
        }

        private Animator animator;
        
        protected override void Awake()
        {
            base.Awake();
            
            animator = GetComponent<Animator>();
            
            // Requires a child named "OverheadPos"; the icon stays fixed at the world position
            // read here.
            var newsPosition = transform.Find("OverheadPos").position;
            
            iconHolder.Instantiate(this, true);
            iconHolder.icon.worldPositionProvider = new FixedWorldPositionProvider(newsPosition, true);
        }

        protected override void Start()
        {
            base.Start();
            
            NewsUpdated.AddListener(SetUnreadNews);
        }

        private void SetUnreadNews()
        {
            var unread = NewsProvider.HasUnreadMessages;
            iconHolder.icon.gameObject.SetActive(unread);
            // The animator must define a bool parameter with this name.
            animator.SetBool("HasUnreadMessages", unread);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Null-conditional, so teardown still works if injection never filled NewsUpdated.
            NewsUpdated?.RemoveListener(SetUnreadNews);
        }
    }
}
