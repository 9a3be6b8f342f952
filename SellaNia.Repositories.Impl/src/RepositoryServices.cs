/*
 * Holds no state or behaviour; it only implements IRepositoryServices.
 */
namespace SellaNia.Repositories.Impl
{
    public class RepositoryServices : IRepositoryServices
    {
        public RepositoryServices()
        {

        }
    }
}
