using SellaNia.Models;
using ZentaTro.SellaNia.API.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IUserWebRepo
    {
        Task<UserDetailDto> GetUserDetail(Guid id);
        Task<MapSettingsResultDto> GetMapSettingsAsync(Guid userId);
        /// <summary>
        /// Returns typed results rather than the raw HTTP responses from ISellaNiaApi.
        /// </summary>
        Task<BranchOptionsDto> GetBranchOptionsAsync();
        Task SetMapSettingsAsync(IEnumerable<UserSettingDto> mapSettings);
        Task<GeoLocation> GetBranchLocation();
    }
}
