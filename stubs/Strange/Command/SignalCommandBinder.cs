// Stands in for StrangeIoC's strange.extensions.command.impl.SignalCommandBinder (the MVCSContext
// command binder): a signal bound to command classes; each dispatch makes fresh commands, injects the
// signal's arguments into them by type, and runs them at once or in sequence.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
    public class SignalCommandBinder : ICommandBinder
    {
        private readonly InjectionBinder injectionBinder;
        private readonly Dictionary<Type, SignalCommandBinding> bindings = new Dictionary<Type, SignalCommandBinding>();
        private readonly List<KeyValuePair<BaseSignal, Action<object[]>>> subscriptions =
            new List<KeyValuePair<BaseSignal, Action<object[]>>>();

        public SignalCommandBinder(IInjectionBinder injectionBinder)
        {
            this.injectionBinder = injectionBinder as InjectionBinder
                ?? throw new ArgumentException("SignalCommandBinder needs the InjectionBinder of its context.", nameof(injectionBinder));
        }

        public ICommandBinding Bind<T>()
        {
            Type signalType = typeof(T);
            SignalCommandBinding binding;
            if (bindings.TryGetValue(signalType, out binding))
            {
                return binding;
            }
            if (!typeof(BaseSignal).IsAssignableFrom(signalType))
            {
                throw new InjectionException("commandBinder.Bind<" + signalType.FullName + ">(): the type is not a signal.");
            }
            if (!injectionBinder.HasBinding(signalType))
            {
                injectionBinder.Bind(signalType).ToSingleton();
            }

            BaseSignal signal = (BaseSignal)injectionBinder.GetInstance(signalType);
            binding = new SignalCommandBinding(signalType, signal.ParameterTypes);
            bindings.Add(signalType, binding);
            SignalCommandBinding bound = binding;
            Action<object[]> listener = args => OnDispatch(bound, args);
            signal.AddRawListener(listener);
            subscriptions.Add(new KeyValuePair<BaseSignal, Action<object[]>>(signal, listener));
            return binding;
        }

        /// <summary>Stops listening to the signals (the context is gone); sequences already running go on.</summary>
        internal void StopListening()
        {
            foreach (KeyValuePair<BaseSignal, Action<object[]>> subscription in subscriptions)
            {
                subscription.Key.RemoveRawListener(subscription.Value);
            }
            subscriptions.Clear();
        }

        private void OnDispatch(SignalCommandBinding binding, object[] args)
        {
            if (binding.commands.Count == 0)
            {
                return;
            }
            // The signal's arguments, by declared type, go into the commands' unnamed [Inject] properties of that type.
            Dictionary<Type, object> payload = new Dictionary<Type, object>();
            for (int i = 0; i < binding.parameterTypes.Length && i < args.Length; i++)
            {
                // Only the first argument of each declared type is kept and later ones of that
                // type are dropped; StrangeIoC's own SignalCommandBinder throws a SignalException
                // (COMMAND_VALUE_CONFLICT) when a signal carries two values of the same type.
                if (!payload.ContainsKey(binding.parameterTypes[i]))
                {
                    payload.Add(binding.parameterTypes[i], args[i]);
                }
            }
            new CommandRun(injectionBinder, binding, payload).Start();
        }
    }

    internal class SignalCommandBinding : ICommandBinding
    {
        internal readonly Type signalType;
        internal readonly Type[] parameterTypes;
        internal readonly List<Type> commands = new List<Type>();

        internal SignalCommandBinding(Type signalType, Type[] parameterTypes)
        {
            this.signalType = signalType;
            this.parameterTypes = parameterTypes;
        }

        internal bool isSequence { get; private set; }

        public ICommandBinding To<T>()
        {
            if (!typeof(Command).IsAssignableFrom(typeof(T)))
            {
                throw new InjectionException("commandBinder.Bind<" + signalType.FullName + ">().To<" + typeof(T).FullName
                    + ">(): the type is not a Command.");
            }
            commands.Add(typeof(T));
            return this;
        }

        public ICommandBinding InSequence()
        {
            isSequence = true;
            return this;
        }
    }

    /// <summary>One dispatch of a bound signal: the commands it makes and where the sequence stands.</summary>
    internal sealed class CommandRun
    {
        private readonly InjectionBinder injectionBinder;
        private readonly SignalCommandBinding binding;
        private readonly Dictionary<Type, object> payload;
        private int next;
        private Command current;
        private bool executing;
        private bool stopped;

        public CommandRun(InjectionBinder injectionBinder, SignalCommandBinding binding, Dictionary<Type, object> payload)
        {
            this.injectionBinder = injectionBinder;
            this.binding = binding;
            this.payload = payload;
        }

        public void Start()
        {
            if (binding.isSequence)
            {
                Continue();
                return;
            }
            // Not a sequence: every command runs now, in order, whatever the others do.
            foreach (Type commandType in binding.commands)
            {
                Command command = Make(commandType);
                if (command != null)
                {
                    Execute(command);
                }
            }
        }

        /// <summary>A retained command of the sequence was released: the next one starts.</summary>
        public void OnReleased(Command command)
        {
            if (binding.isSequence && !stopped && !executing && command == current)
            {
                Continue();
            }
        }

        public void OnFailed(Command command)
        {
            if (binding.isSequence)
            {
                stopped = true;
            }
        }

        private void Continue()
        {
            while (!stopped && next < binding.commands.Count)
            {
                Command command = Make(binding.commands[next++]);
                if (command == null || !Execute(command) || command.failed)
                {
                    stopped = true;
                    return;
                }
                if (command.retain)
                {
                    return;
                }
            }
        }

        private bool Execute(Command command)
        {
            current = command;
            command.run = this;
            executing = true;
            // An exception from a command is caught and logged here, so a plain dispatch runs the
            // remaining commands and a sequence stops; in StrangeIoC the exception leaves Execute
            // uncaught and reaches the caller of Dispatch.
            try
            {
                command.Execute();
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Command " + command.GetType().FullName + " run by " + binding.signalType.FullName
                    + " threw" + (binding.isSequence ? "; the rest of its sequence is dropped" : "") + ":\n" + e);
                return false;
            }
            finally
            {
                executing = false;
            }
        }

        private Command Make(Type commandType)
        {
            try
            {
                return (Command)injectionBinder.Create(commandType, payload);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Command " + commandType.FullName + " run by " + binding.signalType.FullName
                    + " could not be made or injected" + (binding.isSequence ? "; the rest of its sequence is dropped" : "")
                    + ":\n" + e);
                return null;
            }
        }
    }
}
