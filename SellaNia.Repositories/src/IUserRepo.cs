/*
 * Declares map-settings handling: saving settings together with a branch location locally, reading
 * them back, and two asynchronous operations that fetch-and-save or update them.
 */
using SellaNia.Models;
using ZentaTro.SellaNia.API.Contracts;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IUserRepo
    {
        void SaveLocalMapSettings(MapSettingsResultDto mapSettings, GeoLocation branchLocation);
        MapSettingsResultDto GetLocalMapSettings();
        Task GetAndSaveMapSettingsAsync();
        Task UpdateMapSettingsAsync();
    }
}
