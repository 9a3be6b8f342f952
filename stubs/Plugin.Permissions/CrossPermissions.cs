// Stand-in for the Plugin.Permissions package (not served here). No user answers a prompt here:
// every permission is granted when the environment variable SELLANIA_PERMISSIONS is "granted",
// and denied otherwise (asking changes nothing, and the activity's answers are not needed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Status());

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
            Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => Status()));

        /// <summary>The activity hands on the user's answers here; no request waits for them.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        static PermissionStatus Status() =>
            string.Equals(Environment.GetEnvironmentVariable("SELLANIA_PERMISSIONS"), "granted", StringComparison.OrdinalIgnoreCase)
                ? PermissionStatus.Granted
                : PermissionStatus.Denied;
    }
}
