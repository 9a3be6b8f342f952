/*
 * Declares an asynchronous read of the patch-map flag as a boolean.
 */
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface ISystemOptionsWebRepo
    {
        Task<bool> GetPatchMapFlag();
    }
}
