/*
 * Base for HUD buttons that open a window. On click, and only while this component is enabled, it
 * dispatches the subclass's window type and its optional options through the injected request
 * signal.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public abstract class HudWindowOpener : HudButton {
        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        public virtual IWindowOptions Options { get; set; }

        public abstract WindowType Type { get; }

        protected override void OnClick() {
            if (enabled) {
                WindowWithOptionsRequest.Dispatch(Type, Options);
            }
        }
    }
}
