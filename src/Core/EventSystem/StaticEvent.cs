using System;

namespace GalraLio.MyGym.Core.EventSystem
{
    /// <summary>
    /// A game-wide event that anyone can raise with Send and listen to through Event. The delegate type
    /// names the event: each closed type has its own listeners, so two events with the same arguments
    /// stay apart. An event class derives from StaticEvent over its nested Delegate, so it can also be
    /// used by its own name.
    /// </summary>
    public class StaticEvent<TDelegate> where TDelegate : Delegate
    {
        public static event Action Event;

        public static void Send()
        {
            Event?.Invoke();
        }
    }

    /// <summary>
    /// A game-wide event with 1 argument; see StaticEvent&lt;TDelegate&gt;.
    /// </summary>
    public class StaticEvent<TDelegate, T1> where TDelegate : Delegate
    {
        public static event Action<T1> Event;

        public static void Send(T1 arg1)
        {
            Event?.Invoke(arg1);
        }
    }

    /// <summary>
    /// A game-wide event with 2 arguments; see StaticEvent&lt;TDelegate&gt;.
    /// </summary>
    public class StaticEvent<TDelegate, T1, T2> where TDelegate : Delegate
    {
        public static event Action<T1, T2> Event;

        public static void Send(T1 arg1, T2 arg2)
        {
            Event?.Invoke(arg1, arg2);
        }
    }

    /// <summary>
    /// A game-wide event with 3 arguments; see StaticEvent&lt;TDelegate&gt;.
    /// </summary>
    public class StaticEvent<TDelegate, T1, T2, T3> where TDelegate : Delegate
    {
        public static event Action<T1, T2, T3> Event;

        public static void Send(T1 arg1, T2 arg2, T3 arg3)
        {
            Event?.Invoke(arg1, arg2, arg3);
        }
    }

    /// <summary>
    /// A game-wide event with 4 arguments; see StaticEvent&lt;TDelegate&gt;.
    /// </summary>
    public class StaticEvent<TDelegate, T1, T2, T3, T4> where TDelegate : Delegate
    {
        public static event Action<T1, T2, T3, T4> Event;

        public static void Send(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            Event?.Invoke(arg1, arg2, arg3, arg4);
        }
    }

    /// <summary>
    /// A game-wide event with 5 arguments; see StaticEvent&lt;TDelegate&gt;.
    /// </summary>
    public class StaticEvent<TDelegate, T1, T2, T3, T4, T5> where TDelegate : Delegate
    {
        public static event Action<T1, T2, T3, T4, T5> Event;

        public static void Send(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
        {
            Event?.Invoke(arg1, arg2, arg3, arg4, arg5);
        }
    }

    /// <summary>
    /// A game-wide event with 7 arguments; see StaticEvent&lt;TDelegate&gt;.
    /// </summary>
    public class StaticEvent<TDelegate, T1, T2, T3, T4, T5, T6, T7> where TDelegate : Delegate
    {
        public static event Action<T1, T2, T3, T4, T5, T6, T7> Event;

        public static void Send(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7)
        {
            Event?.Invoke(arg1, arg2, arg3, arg4, arg5, arg6, arg7);
        }
    }
}
