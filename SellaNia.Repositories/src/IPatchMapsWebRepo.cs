/*
 * Declares an asynchronous fetch of one patch-map tile as raw bytes, addressed by zoom, y and x in
 * that order.
 */
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IPatchMapsWebRepo
    {
        Task<byte[]> GetPatchMapTile(int zoom, int y, int x);
    }
}
