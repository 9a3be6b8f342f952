/*
 * Holds one entry of a resource list, with its ID, description, status, image and contact details,
 * plus the colors used to draw it. The six color getters read the current theme on every access.
 * The three reactive color properties hold the colors actually bound. The constructor starts them
 * with the not-selected set.
 */
using SellaNia.ViewModels.Infrastructure;
using ReactiveUI.Fody.Helpers;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class ResourceItemViewModel : CoreViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// The theme is read through the services on each access rather than cached.
        /// </summary>
        private Themes.ITheme ThemeService => Services.Theme;

        public string SelectedResourceListItemBackgroundColor => ThemeService.SelectedResourceListItemBackgroundColor;
        public string SelectedResourceListItemDescriptionTextColor => ThemeService.SelectedResourceListItemDescriptionTextColor;
        public string SelectedResourceListItemStatusTextColor => ThemeService.SelectedResourceListItemStatusTextColor;
        public string NotSelectedResourceListItemBackgroundColor => ThemeService.NotSelectedResourceListItemBackgroundColor;
        public string NotSelectedResourceListItemDescriptionTextColor => ThemeService.NotSelectedResourceListItemDescriptionTextColor;
        public string NotSelectedResourceListItemStatusTextColor => ThemeService.NotSelectedResourceListItemStatusTextColor;
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }

        [Reactive] public Guid ResourceID { get; set; }
        [Reactive] public string Description { get; set; }
        [Reactive] public string Status { get; set; }
        [Reactive] public ImageSource Image { get; set; }
        /// <summary>
        /// These three hold whichever color set applies; setting them raises change notices for
        /// bound views.
        /// </summary>
        [Reactive] public string ItemBackground { get; set; }
        [Reactive] public string DescTextColor { get; set; }
        [Reactive] public string StatusTextColor { get; set; }

        /// <summary>
        /// A new item always starts with the not-selected colors.
        /// </summary>
        public ResourceItemViewModel(Services.ICoreServices services) : base(services)
        {
            ItemBackground = this.NotSelectedResourceListItemBackgroundColor;
            DescTextColor = this.NotSelectedResourceListItemDescriptionTextColor;
            StatusTextColor = this.NotSelectedResourceListItemStatusTextColor;
        }
    }
}
