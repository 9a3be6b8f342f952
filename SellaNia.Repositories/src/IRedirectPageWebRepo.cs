/*
 * Declares an asynchronous fetch of a redirect result, chosen by a RedirectPageEnum value and an
 * express flag.
 */
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IRedirectPageWebRepo
    {
        Task<RedirectResult> GetRedirectPageAsync(RedirectPageEnum redirectEnum, bool IsFCExpress);
    }
}
