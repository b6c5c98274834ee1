/*
 * Times a using block: the constructor starts a Stopwatch, and Dispose logs the key with elapsed
 * milliseconds in cyan rich text. For example, key Load taking 120 ms logs "Load (AutoStopWatch):
 * 120".
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GalraLio.Utils
{
    public class AutoStopWatch : IDisposable
    {
        private readonly string key;
        private Stopwatch stopwatch = new Stopwatch();

        public AutoStopWatch(string key)
        {
            stopwatch.Start();
            this.key = key;
        }

        public void Dispose()
        {
            UnityEngine.Debug.Log($"<color=cyan>{key} (AutoStopWatch): {stopwatch.ElapsedMilliseconds}</color>");
            stopwatch.Stop();
        }
    }
}
