/*
 * Initializes the injected SoomlaGlobalContext once at startup with a user id. It asks Unity for
 * the advertising identifier and falls back to SystemInfo.deviceUniqueIdentifier when that is
 * empty or the request could not be sent. If neither gives a value, it logs a warning instead of
 * initializing. Execute is async void, so it calls Retain before the first await and Release at
 * the end, keeping the command alive across the wait.
 */
using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Analytics.Platforms;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class InitSoomlaTracebackCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public SoomlaGlobalContext SoomlaGlobalContext { get; set; }

        public async override void Execute()
        {
            // Returning here happens before Retain, so the command finishes normally without
            // holding itself.
            if (SoomlaGlobalContext.IsInitialized || !SoomlaGlobalContext.IsSupported) return;

            Retain();
            var userId = await GetAdvertisingIdAsync();
            // If we've failed to get Advertising ID, try to use Device ID instead.
            if (string.IsNullOrEmpty(userId)) userId = GetDeviceId();
            if (!string.IsNullOrEmpty(userId))
            {
                Debug.Log("Initializing Soomla Traceback...");
                SoomlaGlobalContext.Init(userId);
            }
            else
            {
                Debug.LogWarning("Soomla Traceback will not be initialized, because we cannot provide some User Id to it!");
            }
            Release();
        }

        private static string GetDeviceId()
        {
            var deviceId = SystemInfo.deviceUniqueIdentifier;
            // Only the log message treats "n/a" specially; the value is returned unchanged, and
            // Execute's emptiness check accepts it.
            Debug.Log(deviceId != "n/a"
                          ? string.Format("Got valid Device ID ({0}), will use it...", deviceId)
                          : "No Unique Device ID available...");
            return deviceId;
        }

        private async static Task<string> GetAdvertisingIdAsync()
        {
            var requestIdTcs = new TaskCompletionSource<string>();
            // The returned bool says whether the request was sent. Only a sent request will invoke
            // the callback that completes the TaskCompletionSource, so the task is awaited only in
            // that case.
            var requestSent = Application.RequestAdvertisingIdentifierAsync(
                (advertisingId, trackingEnabled, error) =>
                    {
                        Debug.Log(string.Format("Request for Advertising ID completed. Advertising ID: {0}, Tracking enabled: {1}, Error: '{2}'.",
                                                advertisingId, trackingEnabled, error));
                        // Completes the awaited task with the id, which may be empty; Execute then
                        // tries the device id.
                        requestIdTcs.SetResult(advertisingId);
                    });
            if (requestSent)
            {
                return await requestIdTcs.Task;
            }
            else
            {
                Debug.Log("Request for Advertising ID not performed, will use fallback mechanism (Device ID)...");
                return null;
            }
        }
    }
}
