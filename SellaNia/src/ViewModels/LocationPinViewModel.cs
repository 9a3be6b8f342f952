/*
 * Bindable view model holding one address string for a location pin; it adds no behaviour beyond
 * CoreViewModel.
 */
using SellaNia.Services;
using SellaNia.ViewModels.Infrastructure;
using ReactiveUI.Fody.Helpers;

namespace SellaNia.ViewModels
{
    public class LocationPinViewModel : CoreViewModel
    {

        #region Bindable properties

        [Reactive] public string Address { get; set; }

        #endregion

        public LocationPinViewModel(ICoreServices services) : base(services) { }        
    }
}
