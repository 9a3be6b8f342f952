/*
 * Declares an asynchronous check that returns whether an FCAddress is valid.
 */
using ZentaTro.SellaNia.API.Contracts;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IGeoserviceWebRepoImpl
    {
        Task<bool> IsAddressValid(FCAddress address);
    }
}
