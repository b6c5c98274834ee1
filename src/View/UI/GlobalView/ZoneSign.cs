/*
 * Sign view shown over a zone in the global view. The creator must call SetZone and SetAnchor
 * before Start runs. SetAnchor pins the overhead icon to the anchor's world position. Start reads
 * the zone to pick the icon, fetches that zone's ZoneInfoProvider from the injection binder and
 * fills the view model. Start also pops the sign in with a scale tween from zero.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using System.Linq;
using strange.extensions.injector.api;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.GlobalView
{
    [RequireComponent(typeof(OverheadUI.OverheadUIIcon))]
    [RequireComponent(typeof(ZoneSignViewModel))]
    public class ZoneSign : strange.extensions.mediation.impl.View
    {
        [Inject]
        public IInjectionBinder Binder { get; set; }

        [SerializeField] [EditorAssigned]
        protected List<ZoneIcon> icons = null;

        GameZone zone;
        ZoneSignAnchor anchor;

        public void SetZone(GameZone zone)
        {
            this.zone = zone;
        }

        public void SetAnchor(ZoneSignAnchor anchor)
        {
            this.anchor = anchor;
            var icon = GetComponent<OverheadUIIcon>();
            icon.worldPositionProvider = new FixedWorldPositionProvider(anchor.transform.position, true);
        }

        [SerializeField][EditorAssigned]
        [Range(50, 400)]
        protected float shortSignWidth = 280;

        protected override void Start()
        {
            base.Start();
            LeanTween.scale(gameObject, Vector3.one, 0.3f).setFrom(Vector3.zero).setEaseOutBack();

            var viewModel = GetComponent<ZoneSignViewModel>(); 

            // Takes the first entry in the editor-assigned icon list whose Zone matches.
            viewModel.Icon = icons.FirstOrDefault(icon => icon.Zone == zone).Icon;
            viewModel.InfoProvider = Binder.GetInstance<ZoneInfoProvider>(zone);
            viewModel.Anchor = anchor;

            // Short signs keep their height but take the configured width, 280 by default.
            if (viewModel.InfoProvider.NeedShortSign)
            {
                var rectTransform = GetComponent<RectTransform>();
                rectTransform.sizeDelta = new Vector2(shortSignWidth, rectTransform.rect.height);
            }

            name = $"Global View [{zone}]";
        }
    }
}
