// Stand-in for the Plugin.Permissions package's abstractions (not served here): the permissions
// contract and its enums.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location,
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
    }

    public interface IPermissions
    {
        /// <summary>Whether the app holds the permission now.</summary>
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        /// <summary>Asks the user for the permissions; the answer for each one asked.</summary>
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}
