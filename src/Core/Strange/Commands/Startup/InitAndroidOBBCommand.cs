/*
 * Makes sure an Android build can reach its resources kept in an expansion (OBB) file before
 * startup goes on. It loops until a marker resource loads or an error ends the command. Each pass
 * tests the marker, then whether Unity already runs from the OBB, then whether the main file
 * exists and can be opened. As needed, it requests storage permissions, launches a helper activity
 * so Unity mounts the file, or starts a download. The pause signal keeps isPausedNow current, and
 * the awaits poll it to tell when the app left for another activity and came back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class InitAndroidOBBCommand : Command
    {
        /// <summary>
        /// Name of a text asset under Resources. IsResourcesAvailable treats a successful load of
        /// it as proof that the resources are reachable.
        /// </summary>
        private static readonly string resNameToCheckAvailability = "res_check";
        /// <summary>
        /// Storage permissions that are checked and, if missing, requested on API level 23 and
        /// higher before the OBB file can be opened.
        /// </summary>
        private static readonly string[] neededPermissions = new string[] {"android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.READ_EXTERNAL_STORAGE"};
        /// <summary>
        /// Java activity started by RunDummyActivity. Its launch takes the Unity app to the
        /// background, and Execute waits for the resume before checking again.
        /// </summary>
        private static readonly string dummyActivityClassName = "com.galralio.reloadobbplugin.DummyActivity";
        private enum OBBFileType
        {
            Main,
            Patch
        }

        [Inject]
        public ApplicationPausedSignal ApplicationPausedSignal { get; set; }
        [Inject]
        public IStoreOpener StoreOpener { get; set; }
        [Inject]
        public QuitFromApp QuitFromApp { get; set; }
        [Inject]
        public IModalConfirmWindow ModalConfirmWindow { get; set; }

        /// <summary>
        /// The command is kept alive across the awaits with Retain. Release is only called once
        /// resources load; on error exits, Fail is left to the modal's button.
        /// </summary>
        public override async void Execute()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            // Subscribed before any await so no pause or resume during the loop is missed. It is
            // removed once the loop ends.
            ApplicationPausedSignal.AddListener(OnApplicationPausedSignal);

            // Read once. It is 0 if the JNI lookup throws, which sends an unreadable file down the
            // below-23 branch.
            int sdkLevel = GetAndroidSDKLevel();
		
            Retain();

            // Each pass either ends with break or, after a mount attempt, a permission grant or a
            // download attempt, checks everything again from the top.
            while (true)
            {
                Debug.Log($"OS: {SystemInfo.operatingSystem} (API level: {sdkLevel}). Current application data path: '{Application.dataPath}'.");
			
                // Checked first, so a later pass that succeeds after mounting or downloading ends
                // here with Release.
                if (IsResourcesAvailable)
                {
                    Debug.Log("Resources are seems to be available...");
                    Release();
                    break;
                }
		
                // Running from an OBB while the marker still fails to load means the data cannot
                // be used, so the user is sent to reinstall.
                if (IsOBBFileMounted)
                {
                    Debug.LogError($"OBB file is mounted but resources are not available (cannot find mandatory resource named '{resNameToCheckAvailability}'). Application must be reinstalled.");
                    NotifyUserAboutError("CannotContinue", true);
                    break;
                }
		
                // Null when external storage is not mounted. GetOBBFilePath would also return null
                // for a null directory.
                var obbDir = ObbDirectory;
		
                if (obbDir == null)
                {
                    Debug.LogError("Android external storage directory is not mounted. Cannot continue, it must be mounted first!");
                    NotifyUserAboutError("ExternalDirNotMounted", false);
                    break;
                }
            
                // Null when the main OBB file is not present yet, which leads to the download
                // branch.
                var mainObbFilePath = GetOBBFilePath(obbDir, OBBFileType.Main);
		
                if (mainObbFilePath != null)
                {
                    if (IsOBBFileAccessible(mainObbFilePath))
                    {
                        // Being paused here means the app is already away in another activity. So
                        // it only waits for the resume in 50 ms steps and checks again without
                        // launching the dummy activity.
                        if (isPausedNow)
                        {
                            do
                            {
                                await Task.Delay(50);
                            } while (isPausedNow);

                            Debug.Log($"OBB Main file seems to be available and accessible (but not mounted): '{mainObbFilePath}'.\nAlready paused, will check for resources again...");
                        }
                        else
                        {
                            Debug.Log($"OBB Main file seems to be available and accessible (but not mounted): '{mainObbFilePath}'.\nWill invoke DummyActivity, so Unity mounts it...");
                            // The first 2000 ms delay gives the activity time to come up and pause
                            // the app before the flag is read. The loop then waits until the app
                            // resumes.
                            RunDummyActivity();

                            do
                            {
                                await Task.Delay(2000);
                            } while (isPausedNow);

                            Debug.Log("Dummy Activity finished, trying to check for resources again...");
                            // will try again
                        }
                    }
                    else
                    {
                        // On API 23 and higher an unreadable file may be a runtime-permission
                        // problem, so permissions are checked. Below 23 (or with SDK level 0) the
                        // file is treated as broken and the user is sent to reinstall.
                        if (sdkLevel >= 23)
                        {
                            List<AndroidPermissionsRequester.PermissionInfo> perms = AndroidPermissionsRequester.GetPermissionsState(neededPermissions);
                            int permsLeftCount = perms.Count(pi => !pi.granted);
                            // It seems like doesn't have permissions...
                            if (permsLeftCount > 0)
                            {
                                Debug.Log($"OBB file exists but is not accessible (permissions problem): '{mainObbFilePath}'.\nwill request missing permissions: {string.Join(",", perms.Where(pi => !pi.granted).Select(pi => pi.name).ToArray())}.");
                                // The explanation modal is awaited, so the system permission
                                // prompt only appears after the user dismisses it.
                                await ModalConfirmWindow.QueueModalConfirmMessageAsync(Loc.Get("AndroidOBB.RequestExternalStoragePermissions.Header"), Loc.Get("AndroidOBB.RequestExternalStoragePermissions.Message"), false, Loc.Get("idContinue"), "Cancel", GalraLio.MyGym.View.UI.ModalConfirmWindow.IconType.Default);
                                // Returns the updated grant states. If all are granted, the loop
                                // goes round and tries to open the file again.
                                perms = await AndroidPermissionsRequester.RequestPermissionsAsync(perms);
                                if (perms.Any(pi => !pi.granted))
                                {
                                    Debug.LogError($"User denied some requested permissions ({string.Join(",", perms.Where(pi => !pi.granted).Select(pi => pi.name).ToArray())}). Cannot continue, permissions must be granted first.");
                                    NotifyUserAboutError("PermissionsDenied", false);
                                    break;
                                }
                                else
                                {
                                    // Will try to check again
                                }
                            }
                            else
                            {
                                Debug.LogError($"OBB file exists but is inaccessible (though permissions are granted) and cannot be mounted: '{mainObbFilePath}'.\nApplication must be reinstalled.");
                                NotifyUserAboutError("CannotContinue", true);
                                break;
                            }
                        }
                        else
                        {
                            Debug.LogError($"OBB file exists but is inaccessible (though permissions are granted) and cannot be mounted: '{mainObbFilePath}'.\nApplication must be reinstalled.");
                            NotifyUserAboutError("CannotContinue", true);
                            break;
                        }
                    }
                }
                else
                {
                    Debug.Log($"Will download Main OBB file: {mainObbFilePath}...");
                    // Starts the download, then polls every 100 ms until the main file path
                    // resolves or the app is back from the downloader without it. The loop then
                    // goes on to the mount check, or to another pass.
                    global::GooglePlayDownloader.FetchOBB();
                    bool pausedDuringDownload = false;
                    string downloadedObbPath;
                    do
                    {
                        await Task.Delay(100);
                        // Remembers that a pause happened at any point, so a later resume can be
                        // detected.
                        pausedDuringDownload |= isPausedNow;
                        downloadedObbPath = GetOBBFilePath(obbDir, OBBFileType.Main);
                    } while (downloadedObbPath == null && !(pausedDuringDownload && !isPausedNow));
                    if (downloadedObbPath == null)
                    {
                        // The download may go on in the background; the next pass checks again
                        // and shows the downloader while the file is missing.
                        Debug.LogWarning("Main OBB file download did not complete, will check again.");
                        continue;
                    }
                    Debug.Log("Main OBB file downloaded, will check if it's mounted...");
                }
            }

            // Reached after every break. The success path has already called Release by this
            // point.
            ApplicationPausedSignal.RemoveListener(OnApplicationPausedSignal);
        }

        /// <summary>
        /// Unity's data path ends with .obb when the app runs from a mounted expansion file.
        /// </summary>
        private bool IsOBBFileMounted => Application.dataPath.EndsWith(".obb");
        /// <summary>
        /// Loads the marker each time it is read. A null asset or null text counts as unavailable.
        /// </summary>
        private bool IsResourcesAvailable
        {
            get
            {
                TextAsset resCheckAsset = Resources.Load<TextAsset>(resNameToCheckAvailability);
                return resCheckAsset != null && resCheckAsset.text != null;
            }
        }
        private string ObbDirectory => global::GooglePlayDownloader.GetExpansionFilePath();

        /// <summary>
        /// Written only by the pause signal handler and read by the polling loops in Execute.
        /// </summary>
        private bool isPausedNow;

        private void OnApplicationPausedSignal(bool paused)
        {
            isPausedNow = paused;
        }

        /// <summary>
        /// Looks up the header and message under AndroidOBBFailed.&lt;tag&gt;. reinstallNeeded adds
        /// opening the store before the app quits.
        /// </summary>
        private void NotifyUserAboutError(string messageTag, bool reinstallNeeded)
        {
            string header = Loc.Get($"AndroidOBBFailed.{messageTag}.Header");
            string message = Loc.Get($"AndroidOBBFailed.{messageTag}.Message");
			
            ModalConfirmWindow.QueueModalConfirmMessage(header, message, () =>
            {
                if (reinstallNeeded)
                {
                    StoreOpener.OpenStore();
                }
                // Fail ends the retained command before the app quits. The loop in Execute has
                // already stopped with break.
                Fail();
                QuitFromApp.Dispatch(false);
            }, Loc.Get("idQuitGame"), null, "Cancel", GalraLio.MyGym.View.UI.ModalConfirmWindow.IconType.Default);
        }

        /// <summary>
        /// Returns null for a null directory or an unknown type, otherwise what the downloader
        /// reports. Execute treats null as the file being absent.
        /// </summary>
        private string GetOBBFilePath(string obbDirectory, OBBFileType obbType)
        {
            if (obbDirectory == null)
                return null;
            switch (obbType)
            {
            case OBBFileType.Main:
                return global::GooglePlayDownloader.GetMainOBBPath(obbDirectory);
            case OBBFileType.Patch:
                return global::GooglePlayDownloader.GetPatchOBBPath(obbDirectory);
            default:
                return null;
            }
        }

        /// <summary>
        /// Opening the file for reading is the test, and the stream is closed at once. Any
        /// exception, such as denied storage access, yields false.
        /// </summary>
        private bool IsOBBFileAccessible(string obbFilePath)
        {
            if (obbFilePath == null)
                return false;
            bool result = false;
            try
            {
                FileStream fs = File.OpenRead(obbFilePath);
                if (fs != null)
                {
                    result = true;
                    fs.Close();
                }
            }
            catch (System.Exception)
            {
                // ignored
            }
            return result;
        }

        /// <summary>
        /// Reads android.os.Build.VERSION.SDK_INT through JNI. Any exception is logged and gives 0.
        /// </summary>
        public int GetAndroidSDKLevel()
        {
            try
            {
                IntPtr versionClass = AndroidJNI.FindClass("android/os/Build$VERSION");
                IntPtr fieldId      = AndroidJNI.GetStaticFieldID(versionClass, "SDK_INT", "I");
                var sdkInt          = AndroidJNI.GetStaticIntField(versionClass, fieldId);
                return sdkInt;
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return 0;
            }
        }

        /// <summary>
        /// Starts the helper activity through its static Launch method, passing Unity's current
        /// activity.
        /// </summary>
        private static void RunDummyActivity()
        {
            using (AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass dummyActivityClass = new AndroidJavaClass(dummyActivityClassName);
                if (dummyActivityClass != null)
                {
                    dummyActivityClass.CallStatic("Launch", unityActivity);
                    // A pending Java exception is logged, described and cleared, so later JNI
                    // calls do not run with it still set.
                    IntPtr exception = AndroidJNI.ExceptionOccurred();
                    if (exception != IntPtr.Zero)
                    {
                        Debug.LogError($"Exception occurred while attempting to start activity '{dummyActivityClassName}' - is the AndroidManifest.xml incorrect?");
                        AndroidJNI.ExceptionDescribe();
                        AndroidJNI.ExceptionClear();
                    }
                }
                else
                {
                    Debug.LogError($"Cannot instantiate Java class: '{dummyActivityClassName}'!");
                }
            }
        }
    }
}
