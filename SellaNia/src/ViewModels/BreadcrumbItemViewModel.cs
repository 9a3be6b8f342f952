using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    /// <summary>
    /// Breadcrumb Item View Model
    /// </summary>
    public class BreadcrumbItemViewModel : ReactiveObject
    {
        /// <summary>
        /// Gets or sets the date text.
        /// </summary>
        /// <value>
        /// The date text.
        /// </value>
        [Reactive]
        public string DateText { get; set; }

        /// <summary>
        /// Gets or sets the time text.
        /// </summary>
        /// <value>
        /// The time text.
        /// </value>
        [Reactive]
        public string TimeText { get; set; }

        /// <summary>
        /// Gets or sets the end time text.
        /// </summary>
        /// <value>
        /// The end time text.
        /// </value>
        [Reactive]
        public string EndTimeText { get; set; }

        /// <summary>
        /// Gets or sets the end time text visible.
        /// </summary>
        /// <value>
        /// The end time text visible.
        /// </value>
        [Reactive]
        public bool EndTimeTextVisible { get; set; }

        /// <summary>
        /// Gets or sets the status image.
        /// </summary>
        /// <value>
        /// The status image.
        /// </value>
        [Reactive]
        public ImageSource StatusImage { get; set; }

        /// <summary>
        /// Gets or sets the status text.
        /// </summary>
        /// <value>
        /// The status text.
        /// </value>
        [Reactive]
        public string StatusText { get; set; }

        /// <summary>
        /// Gets or sets the speed limit text.
        /// </summary>
        /// <value>
        /// The speed limit text.
        /// </value>
        [Reactive]
        public string SpeedLimitText { get; set; }

        /// <summary>
        /// Gets or sets the speed limit font size.
        /// </summary>
        /// <value>
        /// The speed limit font size.
        /// </value>
        [Reactive]
        public int SpeedLimitFontSize { get; set; }

        /// <summary>
        /// Gets or sets the speed image.
        /// </summary>
        /// <value>
        /// The speed image.
        /// </value>
        [Reactive]
        public ImageSource SpeedImage { get; set; }

        /// <summary>
        /// Gets or sets the speed text.
        /// </summary>
        /// <value>
        /// The speed text.
        /// </value>
        [Reactive]
        public string SpeedText { get; set; }

        /// <summary>
        /// Gets or sets the address text.
        /// </summary>
        /// <value>
        /// The address text.
        /// </value>
        [Reactive]
        public string AddressText { get; set; }

        /// <summary>
        /// Gets or sets the reason code text.
        /// </summary>
        /// <value>
        /// The reason code text.
        /// </value>
        [Reactive]
        public string ReasonCodeText { get; set; }

        /// <summary>
        /// Gets or sets the resource text.
        /// </summary>
        /// <value>
        /// The resource text.
        /// </value>
        [Reactive]
        public string ResourceText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is business.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is business; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool IsBusiness { get; set; }

        /// <summary>
        /// Gets or sets the speed limit.
        /// </summary>
        /// <value>
        /// The speed limit.
        /// </value>
        [Reactive]
        public string SpeedLimit { get; set; }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        [Reactive]
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        [Reactive]
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the snapshot identifier.
        /// </summary>
        /// <value>
        /// The snapshot identifier.
        /// </value>
        [Reactive]
        public long SnapshotId { get; set; }

        /// <summary>
        /// Gets or sets the PTO from asset snapshot.
        /// </summary>
        /// <value>
        /// The PTO_Text formatted.
        /// </value>
        [Reactive]
        public string PTO_Text { get; set; }
    }
}
