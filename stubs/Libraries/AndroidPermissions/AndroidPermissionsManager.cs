// Stands in for the Android runtime-permissions plugin (global AndroidPermissionsManager and
// AndroidPermissionCallback). This machine has no permission prompts: every permission answers
// granted, and a request calls the granted callback for each name at once.
using System;

public class AndroidPermissionCallback
{
    private readonly Action<string> onGranted;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        onGranted = onGrantedCallback;
    }

    public virtual void OnPermissionGranted(string permissionName)
    {
        onGranted?.Invoke(permissionName);
    }
}

public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName)
    {
        return true;
    }

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string name in permissionNames ?? new string[0])
        {
            callback?.OnPermissionGranted(name);
        }
    }
}
