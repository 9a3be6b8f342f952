// Stand-in for Mj.AppStoreLink: opening the app's page in the store. There is no store app on
// this host, so nothing opens.
namespace Mj.AppStoreLink
{
    public interface IAppStoreLink
    {
        void OpenAppStorePage(string androidPackageId, string itunesAppStoreId);
    }

    public class AppStoreLink : IAppStoreLink
    {
        public void OpenAppStorePage(string androidPackageId, string itunesAppStoreId)
        {
        }
    }
}
