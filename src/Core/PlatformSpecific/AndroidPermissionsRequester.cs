/*
 * Checks and requests Android runtime permissions through AndroidPermissionsManager, tracking each
 * one as a name and granted pair. GetPermissionsState builds that list. RequestPermissionsAsync
 * requests all entries not yet granted in one call, then polls until callbacks have answered them,
 * writing each result into the same entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.PlatformSpecific
{
    public static class AndroidPermissionsRequester
    {
        public static List<PermissionInfo> GetPermissionsState(string[] neededPermissions)
        {
            var permissionsList =
                neededPermissions.Select(n => new PermissionInfo { name = n, granted = AndroidPermissionsManager.IsPermissionGranted(n) })
                    .ToList();
            return permissionsList;
        }

        public static async Task<List<PermissionInfo>> RequestPermissionsAsync(List<PermissionInfo> permissions, int checkDelayPauseMs = 100)
        {
            // Counted before the request is sent; the callbacks decrement this captured local, and
            // that is what ends the polling loop below. If nothing is pending, the list is
            // returned at once.
            var pendingPermissionsCount = permissions.Count(pi => !pi.granted);
            if (pendingPermissionsCount > 0)
            {
                var callback = new AndroidPermissionCallback(name =>
                        {
                            // Only a name found in the list lowers the count; if names repeat,
                            // only the first matching entry is updated.
                            var info = permissions.FirstOrDefault(pi => pi.name == name);
                            if (info != null)
                            {
                                info.granted = true;
                                pendingPermissionsCount--;
                            }
                        },
                        name =>
                        {
                            var info = permissions.FirstOrDefault(pi => pi.name == name);
                            if (info != null)
                            {
                                info.granted = false;
                                pendingPermissionsCount--;
                            }
                        });
                AndroidPermissionsManager.RequestPermission(permissions.Where(pi => !pi.granted).Select(pi => pi.name).ToArray(), callback);

                // Checks every checkDelayPauseMs, so the method ends at the first check after the
                // last callback; with 100 ms and a reply at 250 ms it returns after about 300 ms.
                while (pendingPermissionsCount > 0)
                {
                    await Task.Delay(checkDelayPauseMs);
                }
            }
            // Returns the same list instance it was given, with the granted flags updated in
            // place.
            return permissions;
        }

        public class PermissionInfo
        {
            public string name;
            public bool granted;
        }

    }
}
