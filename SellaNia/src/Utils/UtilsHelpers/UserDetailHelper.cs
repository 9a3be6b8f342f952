/*
 * Converts a user detail contract into its local data object, copying the email, web profile and
 * permission flags one to one.
 */
using SellaNia.Data.DataObjects;
using ZentaTro.SellaNia.API.Contracts;
using System;

namespace SellaNia.Utils.UtilsHelpers
{
    public static class UserDetailHelper
    {
        /// <summary>
        /// The default parameter equals Guid.Empty, so with no userId both ID and UserId take the
        /// contract's UserId. Passing a non-empty userId overrides both; for example, ToData(dto,
        /// id) stores id in each.
        /// </summary>
        public static UserDetailDbo ToData(this UserDetailDto userObj, Guid userId = new Guid())
        {
            return new UserDetailDbo
            {
                ID = userId == Guid.Empty ?  userObj.UserId : userId,
                Email = userObj.Email,
                UserId = userId == Guid.Empty ? userObj.UserId : userId,
                WebProfileId = userObj.WebProfileId,
                ManageUsers = userObj.ManageUsers,
                ManageSecurityProfile = userObj.ManageSecurityProfile,
                ManageAssets = userObj.ManageAssets,
                ManageRule = userObj.ManageRule,
                ManagePOIs = userObj.ManagePOIs,
                ManageResources = userObj.ManageResources,
                ChangeTripType = userObj.ChangeTripType,
                AssignResource = userObj.AssignResource,
                ManageDDS = userObj.ManageDDS,
                ManageWorkSchedules = userObj.ManageWorkSchedules,
                ManageVehicleTypes = userObj.ManageVehicleTypes,
                ViewAllAssetTypes = userObj.ViewAllAssetTypes,
                ViewAllPoiTypes = userObj.ViewAllPoiTypes
            };
        }
    }
}
