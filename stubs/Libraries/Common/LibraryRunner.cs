// Stands in for no library by itself: the frame driver shared by the stand-ins for DOTween,
// LeanTween and AsyncTools. Those libraries run their work in a hidden MonoBehaviour that the
// engine updates every frame; this one lives on a DontDestroyOnLoad object made on first use. When
// that object is gone (the engine was reset), the next use tells the libraries to drop what belonged
// to the old world and makes a new one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace LibraryStandIns
{
    internal sealed class LibraryRunner : MonoBehaviour
    {
        private static LibraryRunner instance;
        private static bool created;
        private static readonly List<Action> updaters = new List<Action>();

        /// <summary>Raised when a new runner replaces one that was destroyed.</summary>
        internal static event Action WorldReset;

        /// <summary>The main thread's context, captured when the runner was made.</summary>
        internal static SynchronizationContext MainContext { get; private set; }

        internal static int MainThreadId { get; private set; }

        /// <summary>Calls the update on every frame, in the runner's Update.</summary>
        internal static void AddUpdater(Action update)
        {
            lock (updaters)
            {
                if (!updaters.Contains(update))
                {
                    updaters.Add(update);
                }
            }
        }

        /// <summary>Tells the libraries to drop their work if the runner was destroyed (the engine was reset).</summary>
        internal static void CheckWorld()
        {
            if (created && instance == null)
            {
                created = false;
                WorldReset?.Invoke();
            }
        }

        /// <summary>Makes sure a live runner exists; returns it.</summary>
        internal static LibraryRunner Ensure()
        {
            CheckWorld();
            if (instance != null)
            {
                return instance;
            }

            created = true;
            MainContext = SynchronizationContext.Current ?? MainContext;
            MainThreadId = Environment.CurrentManagedThreadId;

            var go = new GameObject("[Library stand-ins]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<LibraryRunner>();
            return instance;
        }

        /// <summary>Starts a coroutine on the runner, from the main thread or from any other.</summary>
        internal static void Run(IEnumerator routine)
        {
            if (instance != null && Environment.CurrentManagedThreadId != MainThreadId && MainContext != null)
            {
                MainContext.Post(_ => Ensure().StartCoroutine(routine), null);
                return;
            }

            Ensure().StartCoroutine(routine);
        }

        private void Update()
        {
            Action[] snapshot;
            lock (updaters)
            {
                snapshot = updaters.ToArray();
            }

            foreach (Action update in snapshot)
            {
                update();
            }
        }
    }
}
