namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// The repositories' shared services, which RepositoryServices offers; nothing has been put in
    /// it yet.
    /// </summary>
    public interface IRepositoryServices
    {
    }
}
