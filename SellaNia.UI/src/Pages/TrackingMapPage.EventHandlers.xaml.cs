/*
 * Routes page events and setup calls to other members of this page or its view model, adding no
 * logic of its own; the tab handlers await their tab switch.
 */
using System;
using System.Threading.Tasks;
using SellaNia.Maps;


namespace SellaNia.UI.Pages
{
    public partial class TrackingMapPage
    {
        /// <summary>
        /// Returns the view model's InitMap task directly, so callers await the map setup itself.
        /// </summary>
        private Task InitMapAsync()
        {
            return ViewModel.InitMap();
        }

        private void OnSelectedAssetChanged(object s,SelectedAssetChangedEventArgs e)
        {
            FCMapInstance_SelectedAssetChangedAsync(s, e);
        }


        private Task ShowMapTypePanel()
        {
            // Always passes true to the shared toggle, so this only ever opens the panel.
            return ToggleMapTypePanel(true);
        }

 

        private void OnSlidingPanelChanged(bool isOpen)
        {
            UpdateSlidingUpPanel();
        }
    
        private async void OnAssetsTabClicked(object s,System.EventArgs e)
        {
            await ChangeTabToAssets();
        }

        private async void OnPoisTabClicked(object s, System.EventArgs e)
        {
            await ChangeTabToPois();
        }
    }
}
