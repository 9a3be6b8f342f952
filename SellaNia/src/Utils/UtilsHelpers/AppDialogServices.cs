/*
 * Holds an app settings object and an app center object, both handed in through the constructor,
 * in public fields that callers can read or replace.
 */
using SellaNia.Services.AppCenter;
using SellaNia.Settings;

namespace SellaNia.Utils.UtilsHelpers
{
    public class AppDialogServices
    {
        public IAppSettings AppSettings;
        public IAppCenter AppCenter;


        public AppDialogServices(IAppSettings appSettings, IAppCenter appCenter)
        {
            AppSettings = appSettings;
            AppCenter = appCenter;
        }
    }
}
