// Stand-in for Mj.AppStoreLink: opening the app's page in the store. There is no store app on
// this host, so each page asked for is only recorded.
using System.Collections.Generic;

namespace Mj.AppStoreLink
{
    public interface IAppStoreLink
    {
        void OpenAppStorePage(string androidPackageId, string itunesAppStoreId);
    }

    public class AppStoreLink : IAppStoreLink
    {
        /// <summary>The Android package ids whose store page was asked for, oldest first.</summary>
        public List<string> OpenedPages { get; } = new List<string>();

        public void OpenAppStorePage(string androidPackageId, string itunesAppStoreId) => OpenedPages.Add(androidPackageId);
    }
}
