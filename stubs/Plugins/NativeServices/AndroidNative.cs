// Stand-in for the Android Native plug-in: runtime permissions (a desktop has no permission system: all granted) and native dialogs.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AN_Permission { READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE }
public enum AN_PermissionState { PERMISSION_GRANTED, PERMISSION_DENIED }
public enum AndroidDialogResult { YES }

public class AN_GrantPermissionsResult
{
    readonly Dictionary<AN_Permission, AN_PermissionState> states = new Dictionary<AN_Permission, AN_PermissionState>();
    public AN_GrantPermissionsResult(IEnumerable<AN_Permission> permissions, AN_PermissionState state) { foreach (AN_Permission p in permissions) states[p] = state; }
    public Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState { get { return states; } }
}

public class PermissionsManager
{
    static readonly PermissionsManager instance = new PermissionsManager();
    public static PermissionsManager Instance { get { return instance; } }
    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

    public static bool IsPermissionGranted(AN_Permission permission) { return true; }
    public static bool ShouldShowRequestPermission(AN_Permission permission) { return false; }

    public void RequestPermissions(params AN_Permission[] permissions)
    {
        Debug.Log("[PermissionsManager] RequestPermissions " + string.Join(", ", permissions) + ": granted");
        // The completed event fires at once, inside this call, before RequestPermissions returns;
        // the plug-in reports it later, after the system's permission prompt has been answered.
        if (ActionPermissionsRequestCompleted != null) ActionPermissionsRequestCompleted(new AN_GrantPermissionsResult(permissions, AN_PermissionState.PERMISSION_GRANTED));
    }
}

/// <summary>A native message box: logged; no one can answer it headless, so ActionComplete never fires.</summary>
public class AndroidMessage
{
    public string title { get; private set; }
    public string message { get; private set; }
    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidMessage Create(string title, string message)
    {
        Debug.Log("[AndroidMessage] " + title + ": " + message);
        return new AndroidMessage { title = title, message = message };
    }
}

namespace SA.Common.Models
{
    public class Result
    {
        public bool IsSucceeded { get; private set; }
    }
}
