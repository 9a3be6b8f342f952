/*
 * Exposes the core services' base URL, read once at construction, as `RootPath` for a view.
 */
using SellaNia.ViewModels.Infrastructure;

namespace SellaNia.ViewModels
{
    public class PrivacyPolicyViewModel : CoreViewModel
    {
        public string RootPath { get; set; }

        public PrivacyPolicyViewModel(Services.ICoreServices services) : base(services)
        {
            RootPath = services.BaseUrl.Get();
        }
    }
}
