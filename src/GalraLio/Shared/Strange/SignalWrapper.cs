/*
 * Command that dispatches the payload-free signal T when executed, so binding it to one signal
 * makes that signal fire T.
 */
namespace GalraLio.Shared.Strange
{
    using strange.extensions.command.impl;
    using strange.extensions.signal.impl;

    public class SignalWrapper<T> : Command where T : Signal
    {
        [Inject]
        public T Signal { get; set; }

        public override void Execute()
        {
            T signal = Signal;
            signal.Dispatch();
        }
    }
}
