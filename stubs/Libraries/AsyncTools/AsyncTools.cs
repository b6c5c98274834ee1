// Stands in for the AsyncTools await helpers for Unity (global static class AsyncTools). Awaiting a
// float waits that many seconds, awaiting a WaitForEndOfFrame waits for the end of the frame,
// awaiting an AsyncOperation waits until it is done, and `await AsyncTools.GetAwaiter()` waits one
// frame. Each wait runs as a coroutine on the engine, so the code after the await goes on in the
// main thread at the frame where Unity would resume it.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using LibraryStandIns;
using UnityEngine;

public static class AsyncTools
{
    /// <summary>Waits one frame.</summary>
    public static Awaiter GetAwaiter()
    {
        return new Awaiter(null, false);
    }

    /// <summary>Waits the given number of seconds (scaled time).</summary>
    public static Awaiter GetAwaiter(this float seconds)
    {
        return new Awaiter(new WaitForSeconds(seconds), false);
    }

    public static Awaiter GetAwaiter(this WaitForEndOfFrame instruction)
    {
        return new Awaiter(instruction, false);
    }

    public static Awaiter GetAwaiter(this AsyncOperation operation)
    {
        return new Awaiter(operation, operation == null || operation.isDone);
    }

    /// <summary>Awaits a yield instruction by yielding it from a coroutine.</summary>
    public sealed class Awaiter : INotifyCompletion
    {
        private readonly object instruction;
        private bool done;

        internal Awaiter(object instruction, bool done)
        {
            this.instruction = instruction;
            this.done = done;
        }

        public bool IsCompleted
        {
            get { return done; }
        }

        public Awaiter GetAwaiter()
        {
            return this;
        }

        public void OnCompleted(Action continuation)
        {
            LibraryRunner.Run(Wait(continuation));
        }

        public void GetResult()
        {
        }

        private IEnumerator Wait(Action continuation)
        {
            yield return instruction;
            done = true;
            continuation();
        }
    }
}
