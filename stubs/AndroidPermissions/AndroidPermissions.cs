// Stand-in for the Android runtime-permission helper (AndroidPermissionsManager, AndroidPermissionCallback):
// on this machine every permission asked is granted, so the game's start goes on.
using System;

public class AndroidPermissionCallback {
	internal readonly Action<string> onGranted;
	internal readonly Action<string> onDenied;

	public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied) {
		this.onGranted = onGranted;
		this.onDenied = onDenied;
	}
}

public static class AndroidPermissionsManager {
	public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback) {
		foreach (string permission in permissionNames) {
			NativeBridge.Later(() => callback.onGranted(permission));
		}
	}
}
