// Stands in for StrangeIoC's strange.extensions.command.api: the command binder (a signal to the
// commands it runs) and one such binding.
namespace strange.extensions.command.api
{
    public interface ICommandBinder
    {
        /// <summary>Binds the signal type (as a singleton of the injection binder if it has no binding yet) and listens to it.</summary>
        ICommandBinding Bind<T>();
    }

    public interface ICommandBinding
    {
        /// <summary>Adds a command class; the commands of a binding run in the order they were added.</summary>
        ICommandBinding To<T>();

        /// <summary>Each command waits for the one before it to finish; a failure stops the rest.</summary>
        ICommandBinding InSequence();
    }
}
