/*
 * Holds the display state of one asset or point-of-interest row, with font sizes chosen from the
 * screen width and flags that choose which text parts are shown.
 */
using System;
using ZentaTro.SellaNia.API.Contracts;
using SellaNia.Utils.Enums;
using Xamarin.Forms;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using SellaNia.ViewModels.Infrastructure;
using SellaNia.Services;
using System.ComponentModel;

namespace SellaNia.ViewModels
{
    public class AssetPoiItemViewModel : CoreViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// A row counts as the add-point type until this is set to something else.
        /// </summary>
        public AssetPoiTypeEnum AssetPoiTypeData { get; set; } = AssetPoiTypeEnum.AddPoiType;

        /// <summary>
        /// Screens wider than 350 get larger text: a width of 320 gives 13 for the title and 11 for
        /// details, while 375 gives 15 and 13.
        /// </summary>
        public double TitleFontSize => Device.Info.ScaledScreenSize.Width > 350 ? 15 : 13;

        public double DetailsFontSize => Device.Info.ScaledScreenSize.Width > 350 ? 13 : 11;

        public Guid Id { get; set; }

        public ImageSource AssetImage { get; set; }

        public ImageSource AssetStatusImage { get; set; }

        [Reactive]
        public string AddressText { get; set; }

        [Reactive]
        public string UpdateDateTimeText { get; set; }

        [Reactive]
        public FormattedString TitleFormattedText { get; set; }

        [Reactive]
        public FormattedString DetailFormattedText { get; set; }

        public bool IsLocationSearchItem { get; set; }

        [Reactive]
        public bool ShowTitle { get; set; }

        [Reactive]
        public bool ShowDetail { get; set; }

        [Reactive]
        public bool ShowAddress { get; set; }

        [Reactive]
        public bool ShowUpdateDate { get; set; }

        /// <summary>
        /// Subscriptions are passed through to the base class event, which the reactive setters raise.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add => base.PropertyChanged += value;
            remove => base.PropertyChanged -= value;
        }

        public AssetPoiItemViewModel(ICoreServices services) : base(services)
        {
        }
    }
}
