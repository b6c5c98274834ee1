/*
 * Base for the per-zone data that a global-view sign binds to: a localized name, a sign template
 * and click handling. Refresh turns the sprites from GetStatusIcons into an UnlockedZone. Every
 * CurrentTemplate assignment raises TemplateChanged so listeners can rebind.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.GlobalView
{
    public abstract class ZoneInfoProvider
    {
        [Inject]
        public WindowRequestSignal WindowRequestSignal { get; set; }

        protected virtual string ZoneNameKey { get; } = string.Empty;
        public virtual string Name => Loc.Get(ZoneNameKey);

        public virtual bool NeedShortSign => false;
        /// <summary>
        /// Starts with an empty handler so raising it never needs a null check.
        /// </summary>
        public event System.Action TemplateChanged = () => { };
        private ZoneSignTemplate template = new UnlockedZone();

        public ZoneSignTemplate CurrentTemplate
        {
            get { return template; }
            protected set
            {
                template = value;
                TemplateChanged();
            }
        }
        public virtual bool ShouldMoveCameraManualy => true;

        protected void ShowStatusIcons()
        {
            var unlockedTemplate = new UnlockedZone();
            // Icons sharing a sprite are grouped, and groups with more icons come first; for
            // example, sprites A, B, A come out as A, A, B.
            var statusIcons = GetStatusIcons().Select(sprite => new ZoneInfoStatusIcon(sprite));
            var grouped = statusIcons
                .GroupBy(icon => icon.Sprite)
                .OrderByDescending(icons => icons.Count())
                .SelectMany(icons => icons);

            unlockedTemplate.InfoIcons.AddRange(grouped);

            CurrentTemplate = unlockedTemplate;
        }

        protected virtual IEnumerable<Sprite> GetStatusIcons()
        {
            yield break;
        }

        public virtual void Refresh()
        {
            ShowStatusIcons();
        }

        public virtual void OnSignClicked()
        {

        }
    }
}
