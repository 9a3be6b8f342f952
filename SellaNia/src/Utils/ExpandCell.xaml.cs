/*
 * Builds a Xamarin.Forms list cell for one trip entirely in code. The cell shows a header with
 * start and end times and addresses beside a dot-and-line marker and an expand arrow, then a
 * trip-type row, then a block of duration, distance, fuel and idling rows that can be hidden.
 * Bindable properties copy bound values into controls that the constructor creates and keeps in
 * fields, so their callbacks rely on the whole tree already existing. Expansion is tracked through
 * the cell's Height, which the IsExpanded callback and ToggleExpandCollapseTrip switch between two
 * static heights; the toggle also notifies the shared CommonStateService. When CanChangeTripType
 * is true, tapping the trip-type row opens an action sheet through QuickTripTypeSelect, which
 * changes the type on the row's TripItemViewModel. Every icon, file name, color and text string
 * comes from the injected ICoreServices.
 */
using System;
using Acr.UserDialogs;
using SellaNia.Services;
using SellaNia.ViewModels;
using ZentaTro.SellaNia.API.Contracts.Enums;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Xamarin.Forms;

namespace SellaNia.Utils
{
    /// <summary>
    /// There is no parameterless constructor, so each instance must be created with an
    /// ICoreServices, and every control exists before the first bound value reaches a property
    /// callback.
    /// </summary>
    public class ExpandCell : ViewCell
    {
        /// <summary>
        /// Both heights are read at each use rather than copied, so the constructor, the IsExpanded
        /// callback, ToggleExpandCollapseTrip and QuickTripTypeSelect all assign or compare against
        /// the same current value shared by every cell.
        /// </summary>
        public static int TripListExpandedCellHeight = 260;
        public static int TripListCollapsedCellHeight = 125;
        /// <summary>
        /// Static, so every cell shares one recognizer, and each constructor call replaces it. A
        /// cell built earlier keeps whichever instance was attached when its CanChangeTripType
        /// turned true. The handler finds the cell by walking the sender's parents, so a shared
        /// instance still reaches the tapped row.
        /// </summary>
        static TapGestureRecognizer tapGestureRecognizerForTripType = null;


        /// <summary>
        /// Shows the start address. The TripType callback hides it for any type other than
        /// Business, and TailTruncation cuts long text with an ellipsis instead of wrapping.
        /// </summary>
        private Label label_TripStartText;

        /// <summary>
        /// Shows the end address, with the same visibility rule as the start address: it is visible
        /// only while TripType is Business.
        /// </summary>
        private Label label_TripEndText;
        #region Expand Data

        /// <summary>
        /// Holds the start time in a fixed 70-unit column that never wraps, so the start address
        /// begins at the same x position as the end address below it.
        /// </summary>
        private Label label_TripStartTimeText;

        /// <summary>
        /// Holds the end time, sized like the start time label so that both time columns line up.
        /// </summary>
        private Label label_TripEndTimeText;

        /// <summary>
        /// Holds the idling value, pushed to the right edge of its row by EndAndExpand; its text
        /// comes only from IdlingValueText.
        /// </summary>
        private Label label_IdlingValueText;

        private Label label_DurationValueText;

        private Label label_DistanceValueText;

        private Label label_FuelValueText;

        /// <summary>
        /// Holds the trip-type text beside the trip-type icon. It sits in the trip-type row, which
        /// stays visible whatever the expansion state.
        /// </summary>
        private Label label_TripTypeText;

        /// <summary>
        /// Holds the divider and the four metric rows. It is the only container whose visibility
        /// follows expansion, set by both the IsExpanded callback and ToggleExpandCollapseTrip.
        /// </summary>
        private StackLayout dockableDetailsStackLayout;

        private Label label_StringsIdleTitle;

        private Label label_StringsFuelTitle;

        private Label label_StringsDistanceTitle;

        private Label label_StringsDurationTitle;


        /// <summary>
        /// Wraps the expand arrow so it can be centered proportionally. The TripType callback
        /// disables and hides this wrapper, which removes both the arrow and its tap target.
        /// </summary>
        private AbsoluteLayout dropdownAbsoluteLayout;

        /// <summary>
        /// Declared as Image though a TintedImage is stored in it, which is why the arrow tap
        /// handler can cast its sender with as Image and still reach the cell.
        /// </summary>
        private Image dropDownGrayImage;
        /// <summary>
        /// Shows a small down arrow beside the trip-type text. Its visibility follows
        /// CanChangeTripType in both directions, while the tap recognizer is only ever added.
        /// </summary>
        private Image dropDownForTripType;

        /// <summary>
        /// This row is the target of the shared trip-type recognizer, and its position in the tree
        /// is what the handler's three-step Parent walk relies on.
        /// </summary>
        private StackLayout tripTypeStackLayout;
        /// <summary>
        /// The trip-type icon. The constructor gives it the business image, and only the TripType
        /// callback replaces it.
        /// </summary>
        private TintedImage tripTypeSourceImage;
        #endregion

        /// <summary>
        /// Set once in the constructor. Theme, Strings, Dialogs and CommonStateService are all read
        /// through it, so nothing in the cell works while it is null.
        /// </summary>
        private ICoreServices _coreServices { get; set; }
        /// <summary>
        /// Every theme-derived property dereferences _coreServices, so the constructor must assign
        /// it before any of them is read.
        /// </summary>
        private SellaNia.Themes.ITheme Theme => _coreServices.Theme;

        private bool _IsBusinesTrip { get; set; }

        /// <summary>
        /// Both trip-type icons use the business icon color.
        /// </summary>
        public Color TripTypeTintedColor
        {
            // The hex string is parsed on every read, so a changed theme affects only controls
            // tinted after the change, not those already built.
            get { return Color.FromHex(Theme.BusinessTripIconColor); }
        }

        /// <summary>
        /// Anything other than Private, including Business, gets the business icon.
        /// </summary>
        public ImageSource TripTypeSource => TripType == TripTypeEnum.Private ? PrivateTripSource : BusinessTripSource;
        /// <summary>
        /// This getter and the image getters below it build a new file-based ImageSource from the
        /// current theme's file name on each read; nothing is cached between calls.
        /// </summary>
        public ImageSource BusinessTripSource {             
            get { return ImageSource.FromFile(Theme.BusinessTripFileName); } 
        }
        public ImageSource PrivateTripSource {             
            get { return ImageSource.FromFile(Theme.PrivateTripFileName); } 
        }
        public ImageSource DistanceSource {             
            get { return ImageSource.FromFile(Theme.DistanceFileName); } 
        }
        public ImageSource DurationSource {             
            get { return ImageSource.FromFile(Theme.DurationFileName); } 
        }
        public ImageSource FuelSource {             
            get { return ImageSource.FromFile(Theme.FuelFileName); } 
        }
        public ImageSource IdlingSource {             
            get { return ImageSource.FromFile(Theme.IdlingFileName); } 
        }
        /// <summary>
        /// The up arrow marks an expanded cell. The constructor and ToggleExpandCollapseTrip choose
        /// between this and the down arrow from the expansion state.
        /// </summary>
        public ImageSource DarkGreyDropUpSource {             
            get { return ImageSource.FromFile(Theme.DarkGrayDropUpImageFileName); } 
        }
        public ImageSource DarkGreyDropDownSource {             
            get { return ImageSource.FromFile(Theme.DarkGrayDropDownImageFileName); } 
        }
        /// <summary>
        /// The hollow oval is the lower marker in the left column, placed beside the end row.
        /// </summary>
        public ImageSource OvalImageSource {             
            get { return ImageSource.FromFile(Theme.OvalImageFileName); } 
        }
        /// <summary>
        /// The filled oval is the upper marker in the left column, placed beside the start row.
        /// </summary>
        public ImageSource OvalFilledImageSource {             
            get { return ImageSource.FromFile(Theme.OvalFilledImageFileName); } 
        }

        #region Bindable Properties
        /// <summary>
        /// Defaults to true, so cells start expanded unless a binding sets false. The change
        /// callback fires only when the value actually changes.
        /// </summary>
        public static BindableProperty IsExpandedProperty =
            BindableProperty.Create("IsExpanded", typeof(bool), typeof(ExpandCell), true, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           // The bindable is always an ExpandCell because the
                                           // property is registered with typeof(ExpandCell) as its
                                           // declaring type.
                                           var cell = (ExpandCell)bindable;
                                           // Height is set only to 260 or 125 here, and
                                           // ToggleExpandCollapseTrip reads the expanded state
                                           // back from Height by comparing it with
                                           // TripListExpandedCellHeight. Changing either constant
                                           // at runtime, or setting Height any other way, makes
                                           // the next toggle take the cell for collapsed.
                                           cell.Height = (bool)newValue ? TripListExpandedCellHeight : TripListCollapsedCellHeight;
                                           // Only the metrics block follows the new value; the
                                           // header and trip-type row stay visible, and no
                                           // notification goes to CommonStateService on this path,
                                           // unlike a toggle.
                                           cell.dockableDetailsStackLayout.IsVisible = (bool)newValue;
                                           // The image is chosen by a literal file name, not
                                           // through Theme, so it can differ from the themed
                                           // DarkGreyDropUpSource and DarkGreyDropDownSource that
                                           // the constructor and ToggleExpandCollapseTrip use.
                                           cell.dropDownGrayImage.Source = ImageSource.FromFile((bool)newValue ? "ic_mainmenu_dropup_dark_gray" : "ic_mainmenu_dropdown_dark_gray");
                                       });

        /// <summary>
        /// Reading this returns the last set or bound value, not what is on screen, because arrow
        /// taps change Height and visibility directly without writing back here.
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Defaults to false. The callback runs only on a change, so a binding to false adds
        /// nothing.
        /// </summary>
        public static BindableProperty CanChangeTripTypeProperty =
            BindableProperty.Create("CanChangeTripType", typeof(bool), typeof(ExpandCell), false, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           var cell = (ExpandCell)bindable;
                                           // This runs before the recognizer is added, so a true
                                           // value shows the arrow and makes the row tappable in
                                           // the same callback.
                                           cell.dropDownForTripType.IsVisible = (bool)newValue;
                                           if ((bool)newValue)
                                           {
                                               // Attached only when the value becomes true, and
                                               // never removed when it turns false. Each
                                               // false-to-true change adds the shared recognizer
                                               // again.
                                               cell.tripTypeStackLayout.GestureRecognizers.Add(tapGestureRecognizerForTripType);
                                           }
                                       });

        /// <summary>
        /// The constructor reads only the false default, to set the arrow's initial visibility. The
        /// recognizer is attached only when a later set or binding changes this to true.
        /// </summary>
        public bool CanChangeTripType
        {
            get { return (bool)GetValue(CanChangeTripTypeProperty); }
            set { SetValue(CanChangeTripTypeProperty, value); }
        }

        /// <summary>
        /// The callback copies the new string into the start address label. Because the default is
        /// an empty string, binding an empty string at first does not run the callback, and the
        /// label keeps its own unset text.
        /// </summary>
        public static BindableProperty TripStartTextProperty =
            BindableProperty.Create("TripStartText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_TripStartText.Text = (string)newValue;
                                       });

        /// <summary>
        /// A plain wrapper over the bindable value. Setting it goes through SetValue, so the
        /// callback updates the label.
        /// </summary>
        public string TripStartText
        {
            get { return (string)GetValue(TripStartTextProperty); }
            set { SetValue(TripStartTextProperty, value); }
        }

        /// <summary>
        /// Copies the bound string into the end address label, which the TripType callback may have
        /// hidden.
        /// </summary>
        public static BindableProperty TripEndTextProperty =
            BindableProperty.Create("TripEndText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_TripEndText.Text = (string)newValue;
                                       });

        public string TripEndText
        {
            get { return (string)GetValue(TripEndTextProperty); }
            set { SetValue(TripEndTextProperty, value); }
        }

        /// <summary>
        /// Copies the bound string into the fixed-width start time label.
        /// </summary>
        public static BindableProperty TripStartTimeTextProperty =
            BindableProperty.Create("TripStartTimeText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_TripStartTimeText.Text = (string)newValue;
                                       });

        public string TripStartTimeText
        {
            get { return (string)GetValue(TripStartTimeTextProperty); }
            set { SetValue(TripStartTimeTextProperty, value); }
        }

        /// <summary>
        /// Copies the bound string into the fixed-width end time label.
        /// </summary>
        public static BindableProperty TripEndTimeTextProperty =
            BindableProperty.Create("TripEndTimeText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_TripEndTimeText.Text = (string)newValue;
                                       });

        public string TripEndTimeText
        {
            get { return (string)GetValue(TripEndTimeTextProperty); }
            set { SetValue(TripEndTimeTextProperty, value); }
        }

        public static BindableProperty IsGridVisibleProperty =
            BindableProperty.Create("IsGridVisible", typeof(bool), typeof(ExpandCell), true, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           var cell = (ExpandCell)bindable;

                                       });

        public bool IsGridVisible
        {
            get { return (bool)GetValue(IsGridVisibleProperty); }
            set { SetValue(IsGridVisibleProperty, value); }
        }

        public static BindableProperty IsGridEnabledProperty =
            BindableProperty.Create("IsGridEnabled", typeof(bool), typeof(ExpandCell), true, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           var cell = (ExpandCell)bindable;

                                       });

        public bool IsGridEnabled
        {
            get { return (bool)GetValue(IsGridEnabledProperty); }
            set { SetValue(IsGridEnabledProperty, value); }
        }

        public static BindableProperty IsGridBottomSeparatorVisibleProperty =
            BindableProperty.Create("IsGridBottomSeparatorVisible", typeof(bool), typeof(ExpandCell), true,
                                        BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
                                        {
                                            var cell = (ExpandCell)bindable;

                                        });

        public bool IsGridBottomSeparatorVisible
        {
            get { return (bool)GetValue(IsGridBottomSeparatorVisibleProperty); }
            set { SetValue(IsGridBottomSeparatorVisibleProperty, value); }
        }

        /// <summary>
        /// Defaults to Business. A bound Business value never triggers the callback, so Business
        /// cells keep their constructed state.
        /// </summary>
        public static BindableProperty TripTypeProperty = BindableProperty.Create("TripType", typeof(TripTypeEnum),
                                        typeof(ExpandCell), TripTypeEnum.Business, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
                                        {
                                            var cell = (ExpandCell)bindable;
                                            // Private trips hide the expand arrow, both addresses
                                            // and its hit area. Only Business shows them, so any
                                            // new TripTypeEnum value will also hide them.
                                            cell.dropdownAbsoluteLayout.IsEnabled = (TripTypeEnum)newValue == TripTypeEnum.Business;
                                            cell.dropdownAbsoluteLayout.IsVisible = (TripTypeEnum)newValue == TripTypeEnum.Business;
                                            // With both addresses hidden, the header of a
                                            // non-Business row shows only the two times beside the
                                            // dot markers.
                                            cell.label_TripStartText.IsVisible = (TripTypeEnum)newValue == TripTypeEnum.Business;
                                            cell.label_TripEndText.IsVisible = (TripTypeEnum)newValue == TripTypeEnum.Business;
                                            // TripTypeSource reads the TripType getter, which
                                            // already returns newValue when this callback runs, so
                                            // the icon matches the new type.
                                            cell.tripTypeSourceImage.Source = cell.TripTypeSource;
                                            if (Device.RuntimePlatform == Device.iOS)
                                            {
                                                // On iOS the tint is first set to Transparent and
                                                // then to the real color. A plain reassignment of
                                                // the same color may count as no change in the
                                                // bindable property, and then the tint would not
                                                // reach the newly set image source.
                                                cell.tripTypeSourceImage.TintColor = Color.Transparent;
                                                cell.tripTypeSourceImage.TintColor = cell.TripTypeTintedColor;
                                            }
                                        });

        /// <summary>
        /// The getter returns the value already stored, which is why TripTypeSource inside the
        /// change callback sees the new type.
        /// </summary>
        public TripTypeEnum TripType
        {
            get { return (TripTypeEnum)GetValue(TripTypeProperty); }
            set { SetValue(TripTypeProperty, value); }
        }

        /// <summary>
        /// Copies the bound string into the trip-type label. The icon beside it is chosen
        /// separately by TripType, so the text and icon are only as consistent as the two bound
        /// values.
        /// </summary>
        public static BindableProperty TripTypeTextProperty =
            BindableProperty.Create("TripTypeText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                      (bindable, oldValue, newValue) =>
                                      {
                                          ((ExpandCell)bindable).label_TripTypeText.Text = (string)newValue;

                                      });

        public string TripTypeText
        {
            get { return (string)GetValue(TripTypeTextProperty); }
            set { SetValue(TripTypeTextProperty, value); }
        }

        /// <summary>
        /// Copies the bound string into the duration value label at the right end of the duration
        /// row.
        /// </summary>
        public static BindableProperty DurationValueTextProperty =
            BindableProperty.Create("DurationValueText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_DurationValueText.Text = (string)newValue;
                                       });

        public string DurationValueText
        {
            get { return (string)GetValue(DurationValueTextProperty); }
            set { SetValue(DurationValueTextProperty, value); }
        }



        /// <summary>
        /// Copies the bound string into the distance value label at the right end of the distance
        /// row.
        /// </summary>
        public static BindableProperty DistanceValueTextProperty =
            BindableProperty.Create("DistanceValueText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_DistanceValueText.Text = (string)newValue;
                                       });

        public string DistanceValueText
        {
            get { return (string)GetValue(DistanceValueTextProperty); }
            set { SetValue(DistanceValueTextProperty, value); }
        }



        /// <summary>
        /// Copies the bound string into the fuel value label at the right end of the fuel row.
        /// </summary>
        public static BindableProperty FuelValueTextProperty =
            BindableProperty.Create("FuelValueText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                      (bindable, oldValue, newValue) =>
                                      {
                                          ((ExpandCell)bindable).label_FuelValueText.Text = (string)newValue;
                                      });

        public string FuelValueText
        {
            get { return (string)GetValue(FuelValueTextProperty); }
            set { SetValue(FuelValueTextProperty, value); }
        }

        /// <summary>
        /// Copies the bound string into the idling value label. The constructor also reads this
        /// property, but at that point it still holds its empty default.
        /// </summary>
        public static BindableProperty IdlingValueTextProperty =
            BindableProperty.Create("IdlingValueText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_IdlingValueText.Text = (string)newValue;
                                       });

        public string IdlingValueText
        {
            get { return (string)GetValue(IdlingValueTextProperty); }
            set { SetValue(IdlingValueTextProperty, value); }
        }

        public static BindableProperty DistanceLabelValueTextProperty =
            BindableProperty.Create("DistanceLabelValueText", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           var cell = (ExpandCell)bindable;
                                       });

        public string DistanceLabelValueText
        {
            get { return (string)GetValue(DistanceLabelValueTextProperty); }
            set { SetValue(DistanceLabelValueTextProperty, value); }
        }

        /// <summary>
        /// Copies the bound title into the duration title label. The constructor reads the empty
        /// default into that label, so the real text arrives only through this callback.
        /// </summary>
        public static BindableProperty DurationTitleProperty =
            BindableProperty.Create("DurationTitle", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_StringsDurationTitle.Text = (string)newValue;
                                       });

        public string DurationTitle
        {
            get { return (string)GetValue(DurationTitleProperty); }
            set { SetValue(DurationTitleProperty, value); }
        }

        /// <summary>
        /// Copies the bound title into the distance title label, which, like the other titles, is
        /// empty until a binding sets it.
        /// </summary>
        public static BindableProperty DistanceTitleProperty =
            BindableProperty.Create("DistanceTitle", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_StringsDistanceTitle.Text = (string)newValue;
                                       });

        public string DistanceTitle
        {
            get { return (string)GetValue(DistanceTitleProperty); }
            set { SetValue(DistanceTitleProperty, value); }
        }

        /// <summary>
        /// Copies the bound title into the fuel title label.
        /// </summary>
        public static BindableProperty FuelTitleProperty =
            BindableProperty.Create("FuelTitle", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                        (bindable, oldValue, newValue) =>
                                        {
                                            ((ExpandCell)bindable).label_StringsFuelTitle.Text = (string)newValue;
                                        });

        public string FuelTitle
        {
            get { return (string)GetValue(FuelTitleProperty); }
            set { SetValue(FuelTitleProperty, value); }
        }

        /// <summary>
        /// Copies the bound title into the idling title label.
        /// </summary>
        public static BindableProperty IdlingTitleProperty =
            BindableProperty.Create("IdlingTitle", typeof(string), typeof(ExpandCell), string.Empty, BindingMode.OneWay, null,
                                       (bindable, oldValue, newValue) =>
                                       {
                                           ((ExpandCell)bindable).label_StringsIdleTitle.Text = (string)newValue;
                                       });

        public string IdlingTitle
        {
            get { return (string)GetValue(IdlingTitleProperty); }
            set { SetValue(IdlingTitleProperty, value); }

        }
        #endregion
        #region Images
        /// <summary>
        /// Builds the view tree from the inside out: the left markers, the time and address rows,
        /// the arrow, the header, the trip-type row, the metric rows, and finally the root. It then
        /// assigns that root as View. The trip-type recognizer is created here but attached only by
        /// the CanChangeTripType callback.
        /// </summary>
        public ExpandCell(ICoreServices coreServices)
        {
            this._coreServices = coreServices;
            // Evaluated before any binding, so IsExpanded holds its default of true and the cell
            // starts expanded at 260.
            Height = IsExpanded ? TripListExpandedCellHeight : TripListCollapsedCellHeight;
            // The upper marker, tinted with the theme's filled-oval color and scaled to fit
            // without distortion.
            var circleLeftImage = new TintedImage()
            {
                Source = OvalFilledImageSource,
                TintColor = Color.FromHex(Theme.OvalFilledImageIconColor),

                Aspect = Aspect.AspectFit
            };


            // Draws the 2-by-22 connector between the two markers. Both BackgroundColor and Color
            // use the same theme color, so the line is one solid fill.
            var tripStartLine = new BoxView
            {
                BackgroundColor = Color.FromHex(Theme.TripListItemBackground),
                Color = Color.FromHex(Theme.TripListItemBackground),
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 2,
                HeightRequest = 22
            };

            // The lower marker, tinted with the theme's oval color.
            var circleMiddleImage = new TintedImage()
            {
                Source = OvalImageSource,
                TintColor = Color.FromHex(Theme.OvalImageIconColor),

                Aspect = Aspect.AspectFit
            };

            // The left column is a filled dot, a 22-unit line, then a hollow dot, marking start
            // and end beside the two text rows. The padding and height keep the dots level with
            // those rows.
            var leftLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                Padding = new Thickness(9, 4, 0, 5),
                Spacing = 0,
            };
            leftLayout.Children.Add(circleLeftImage);
            leftLayout.Children.Add(tripStartLine);
            leftLayout.Children.Add(circleMiddleImage);

            // A fixed width of 70 with NoWrap keeps the start and end addresses aligned in one
            // column whatever the time text is.
            label_TripStartTimeText = new Label()
            {
                LineBreakMode = LineBreakMode.NoWrap,
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                MinimumWidthRequest = 70,
                WidthRequest = 70,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Start,
                AutomationId = "TripStartTime",
            };
            // This label has no width request, so it takes the room left after the 70-unit time
            // label and truncates with an ellipsis past that.
            label_TripStartText = new Label()
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                AutomationId = "TripStartAddress",
            };

            // Lays out the start time and start address side by side, forming the first of the two
            // header text rows.
            var startTextLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            startTextLayout.Children.Add(label_TripStartTimeText);
            startTextLayout.Children.Add(label_TripStartText);

            // Mirrors the start time label so that both time columns are 70 units wide.
            label_TripEndTimeText = new Label()
            {
                LineBreakMode = LineBreakMode.NoWrap,
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                MinimumWidthRequest = 70,
                WidthRequest = 70,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Start,
                AutomationId = "TripEndTime",
            };
            label_TripEndText = new Label()
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                AutomationId = "TripEndAddress",
            };

            // Lays out the end time and end address, forming the second header text row.
            var endTextLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            endTextLayout.Children.Add(label_TripEndTimeText);
            endTextLayout.Children.Add(label_TripEndText);


            // Stacks the start row above the end row, 10 units apart. The right padding of 20
            // keeps the text clear of the arrow column.
            var centerLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,

                WidthRequest = 300,
                Padding = new Thickness(0, 5, 20, 5),
                Spacing = 10
            };
            centerLayout.Children.Add(startTextLayout);
            centerLayout.Children.Add(endTextLayout);

            // The initial arrow and tint also follow the default IsExpanded of true. Only
            // IsExpanded changes and toggles replace the Source afterwards; the tint keeps this
            // initial color.
            dropDownGrayImage = new TintedImage()
            {
                Source = IsExpanded ? DarkGreyDropUpSource : DarkGreyDropDownSource,
                TintColor = Color.FromHex(IsExpanded ? Theme.DarkGrayDropUpImageIconColor : Theme.DarkGrayDropDownImageIconColor),
                Aspect = Aspect.AspectFit,
                AutomationId = "ExpandTripDetailsButton",
            };
            // StartAndExpand lets the wrapper take the header width left over after the left and
            // center columns, which gives the arrow a wider tap area to be centered in.
            dropdownAbsoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { dropDownGrayImage }
            };
            // Only the position is proportional, so the arrow keeps its natural size while its
            // center is placed relative to the wrapper.
            AbsoluteLayout.SetLayoutFlags(dropDownGrayImage, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position 0.5,0.5 with auto size centers the arrow inside its
            // AbsoluteLayout at whatever size the arrow has.
            AbsoluteLayout.SetLayoutBounds(dropDownGrayImage, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            // Unlike the trip-type recognizer, this one belongs to this cell alone and is attached
            // when the cell is built.
            var grayTripItemTapGestureRecognizer = new TapGestureRecognizer();
            grayTripItemTapGestureRecognizer.Tapped += (s, e) =>
            {
                // Five Parent steps lead from the image up to the cell: AbsoluteLayout, Grid,
                // header StackLayout, root StackLayout, then ViewCell. If the nesting changes, the
                // cast returns null and this line throws before the null check below.
                var item = ((s as Image).Parent.Parent.Parent.Parent.Parent as ViewCell).BindingContext as TripItemViewModel;
                // This skips rows whose BindingContext is not a TripItemViewModel.
                if (item == null)
                    return;

                // This runs on the cell that built the image, which is the same cell the Parent
                // walk reached; the walk is used only to read its BindingContext.
                ToggleExpandCollapseTrip(item);
            };
            // Attached to the arrow image only, so tapping elsewhere in the header does not toggle
            // the details.
            dropDownGrayImage.GestureRecognizers.Add(grayTripItemTapGestureRecognizer);

            #region DetailActions
            // The grid has two star rows, but the arrow sits in row 0 only, so it lands in the
            // upper half of the header's right side.
            var detailTopGridView = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

                WidthRequest = 35,
                HeightRequest = 35,

                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                Children =
                {
                    dropdownAbsoluteLayout
                }
            };

            // The header places the markers, the text column and the arrow grid side by side in
            // one horizontal row.
            var headerStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    leftLayout,
                    centerLayout,
                    detailTopGridView
                }
            };

            #region TripTypeActions
            // Starts with the business icon, which matches the Business default of TripType; the
            // callback does not run unless a different type is set.
            tripTypeSourceImage = new TintedImage
            {
                Source = BusinessTripSource,

                TintColor = TripTypeTintedColor,
                Aspect = Aspect.AspectFit,
                WidthRequest = 16,
                HeightRequest = 16,
            };
            label_TripTypeText = new Label()
            {
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,

                AutomationId = "TripType",
            };
            // IsVisible reads the false default here, so the arrow stays hidden until
            // CanChangeTripType becomes true.
            dropDownForTripType = new TintedImage()
            {
                Source = DarkGreyDropDownSource,
                TintColor = Color.FromHex(Theme.DarkGrayDropDownImageIconColor),

                IsVisible = CanChangeTripType,
                AutomationId = "TripTypeDropDown",
            };

            // Groups the icon, the trip-type text and the small arrow into one horizontal row,
            // which is the element the shared recognizer is added to.
            tripTypeStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    tripTypeSourceImage,
                    label_TripTypeText,
                    dropDownForTripType,
                }
            };
            // This replaces the static recognizer for all cells created from now on. The tap
            // handler opens the business/private action sheet.
            tapGestureRecognizerForTripType = new TapGestureRecognizer();
            // The handler does not capture this cell. It finds the target cell through the
            // sender's parents, so any cell holding this recognizer instance acts on the row that
            // was tapped.
            tapGestureRecognizerForTripType.Tapped += (s, e) =>
            {
                // Three Parent steps lead from the trip-type row up to the cell:
                // EditTypeStackLayout, root StackLayout, then ViewCell. Any change to this nesting
                // breaks the lookup.
                var cell = (s as StackLayout).Parent.Parent.Parent as ExpandCell;
                // A cell whose BindingContext is not a TripItemViewModel yields null, and the tap
                // then does nothing.
                var item = cell.BindingContext as TripItemViewModel;

                if (item == null)
                    return;

                // Runs on the found cell, so the action sheet's collapse step and the height
                // checks apply to the tapped row.
                cell.QuickTripTypeSelect(item);
            };
            #endregion

            // Duration and the other title labels are built with the still-empty bound title;
            // TailTruncation keeps a long translation on one line.
            label_StringsDurationTitle = new Label()
            {
                Text = DurationTitle,
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                AutomationId = "DurationTitle",
            };

            // EndAndExpand pushes the value to the far right of its row, opposite the icon and
            // title.
            label_DurationValueText = new Label()
            {
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                AutomationId = "DurationValue",
            };


            // Each metric row has the same shape: an icon, a title, then a right-aligned value.
            var durationStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new TintedImage()
                    {
                        // The icon is not stored in a field, so its image and tint are fixed at
                        // construction and later theme reads do not reach it.
                        Source = DurationSource,
                        TintColor=Color.FromHex(Theme.DurationIconColor),
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.Center,
                    },
                    label_StringsDurationTitle,
                    label_DurationValueText
                }
            };



            // Holds the distance title, built with the empty default text.
            label_StringsDistanceTitle = new Label()
            {
                Text = DistanceTitle,
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                AutomationId = "DistanceTitle",
            };

            // Holds the distance value, right-aligned like the other metric values.
            label_DistanceValueText = new Label()
            {
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                AutomationId = "DistanceValue",
            };

            // The distance row uses the same icon, title and value layout as the duration row.
            var distanceStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new TintedImage()
                    {
                        // The distance icon and its tint are fixed at construction.
                        Source = DistanceSource,
                        TintColor=Color.FromHex(Theme.DistanceIconColor),
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.Center
                    },
                    label_StringsDistanceTitle,
                    label_DistanceValueText,
                }
            };


            // Holds the fuel title, built with the empty default text.
            label_StringsFuelTitle = new Label()
            {
                Text = FuelTitle,
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 16,

                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                AutomationId = "FuelTitle",
            };

            // Holds the fuel value, right-aligned like the other metric values.
            label_FuelValueText = new Label()
            {
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                AutomationId = "FuelValue",
            };

            // The fuel row uses the same icon, title and value layout as the duration row.
            var fuelStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new TintedImage()
                    {
                        // The fuel icon and its tint are fixed at construction.
                        Source = FuelSource,
                        TintColor=Color.FromHex(Theme.FuelIconColor),
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.Center
                    },
                    label_StringsFuelTitle,
                    label_FuelValueText
                }
            };


            // Unlike the other three titles, this one uses StartAndExpand vertically, so it is
            // placed at the top of any extra height its row receives.
            label_StringsIdleTitle = new Label
            {
                Text = IdlingTitle,
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 16,
                VerticalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                AutomationId = "IdlingTitle",
            };

            // Text reads IdlingValueText while it still holds its empty default; the bound value
            // arrives later through the property callback.
            label_IdlingValueText = new Label()
            {
                Text = IdlingValueText,
                TextColor = Color.FromHex(Theme.TripListItemDetailText),
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                AutomationId = "IdlingValue",
            };

            // The idling row is the last child of the details block, so it sits at the bottom of
            // an expanded cell.
            var idlingStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new TintedImage
                    {
                        // The idling icon and its tint are fixed at construction.
                        Source = IdlingSource,
                        TintColor=Color.FromHex(Theme.IdlingIconColor),
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.Center
                    },
                   label_StringsIdleTitle,
                   label_IdlingValueText
                }
            };

            // This is a one-unit-high row used only for the dotted divider above the trip-type
            // row.
            Grid grid1 = new Grid
            {

                VerticalOptions = LayoutOptions.FillAndExpand,

                RowDefinitions =
                {
                    new RowDefinition { Height = 1},

                },

            };
            // Adds 45 equal columns, each holding one centered 1-by-1 dot, to this single one-unit
            // row.
            AddSpacePointLayout(grid1);

            // This is a separate divider grid for the details block. A view can have only one
            // parent, so grid1 cannot be reused here.
            Grid grid = new Grid
            {

                VerticalOptions = LayoutOptions.FillAndExpand,

                RowDefinitions =
                {
                    new RowDefinition { Height = 1},

                },

            };
            // This grid becomes the first child of the details block, so its divider hides and
            // shows with the metrics.
            AddSpacePointLayout(grid);

            // The trip-type row sits outside dockableDetailsStackLayout, so it stays visible when
            // the cell collapses. The left padding of 56 lines it up under the address column.
            StackLayout EditTypeStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 300,
                Padding = new Thickness(56, 5, 20, 0),
                Spacing = 10,
                Children = { grid1, tripTypeStackLayout },
            };

            // This is the block that IsExpanded and ToggleExpandCollapseTrip show and hide. Its
            // four metric rows fit inside the 135-unit difference between 260 and 125.
            dockableDetailsStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 300,
                Padding = new Thickness(56, 5, 20, 0),
                Spacing = 10,
                Children = { grid, durationStackLayout, distanceStackLayout, fuelStackLayout, idlingStackLayout }
            };

            // The child order of header, trip-type row, then details is what the two tap handlers'
            // Parent walks depend on, because each level of nesting is one Parent step.
            var rootStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    headerStackLayout,
                    EditTypeStackLayout,
                    dockableDetailsStackLayout,
                }
            };

            #endregion

            // Assigning View after the whole tree is built means every field the property
            // callbacks touch is already set when the cell goes on screen.
            this.View = rootStackLayout;
            // Gives the cell its own AutomationId, separate from the child ids above, so UI
            // automation can find each trip card.
            this.AutomationId = "TripCard";
        }

        /// <summary>
        /// Shows a bottom sheet with Business, Private and Cancel. Each option runs its action
        /// after the user picks it, and nothing here waits for that choice.
        /// </summary>
        public void QuickTripTypeSelect(TripItemViewModel item)
        {
            // The async lambdas are passed as plain actions, so the sheet does not wait for
            // ChangeTripTypeAsync to finish before it closes.
            var config = new ActionSheetConfig()
                                              .Add(_coreServices.Strings.BusinessTrip,
                                                   async () => await item.ChangeTripTypeAsync(TripTypeEnum.Business))
                                              .Add(_coreServices.Strings.PrivateTrip,
                                                   async () =>
                                                   {
                                                       // Collapse before switching to Private, because the
                                                       // TripType change hides the arrow and leaves no way
                                                       // to collapse the details. onlyIfExpanded=true
                                                       // limits the toggle to collapsing.
                                                       if (Height == TripListExpandedCellHeight)
                                                       {
                                                           // This reads Height, as ToggleExpandCollapseTrip
                                                           // does, because the bindable IsExpanded can
                                                           // disagree with it after the user has toggled.
                                                           ToggleExpandCollapseTrip(item, true);
                                                       }
                                                       // This is awaited only inside the Private action,
                                                       // after any collapse, so the cell has already shrunk
                                                       // by the time the type change starts.
                                                       await item.ChangeTripTypeAsync(TripTypeEnum.Private);
                                                   })
                                              .SetCancel(_coreServices.Strings.Cancel);
            // UseBottomSheet is an Acr.UserDialogs option that shows the choices as a bottom sheet
            // instead of a centered action sheet. Cancel only closes the sheet.
            config.UseBottomSheet = true;
            // The sheet is shown through the Dialogs service from ICoreServices. This method
            // returns before the user chooses, and the value the call returns is not kept.
            _coreServices.Dialogs.ActionSheet(config);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Called by the arrow tap with onlyIfExpanded false, and by the Private action with true.
        /// With Height at 260 the state is expanded, so the cell goes to 125, hides its details and
        /// shows the down arrow; with Height at 125 it goes to 260. When onlyIfExpanded is true and
        /// Height is 125, nothing changes.
        /// </summary>
        public void ToggleExpandCollapseTrip(TripItemViewModel item, bool onlyIfExpanded = false)
        {
            // The current state is inferred from Height rather than IsExpanded, and IsExpanded is
            // never updated here. A later IsExpanded binding change can therefore override what
            // the user toggled.
            var oldState = Height == TripListExpandedCellHeight;
            // Height is flipped after the onlyIfExpanded check, so a collapsed cell stays at 125
            // when only collapsing is asked for.
            if (onlyIfExpanded && !oldState)
                return;
            // Example: when Height is 260, oldState is true and Height becomes 125. When Height is
            // 125, or any other value, oldState is false and Height becomes 260.
            Height = oldState ? TripListCollapsedCellHeight : TripListExpandedCellHeight;

            // The details become visible exactly when the cell was not expanded before, so
            // visibility always matches the new height.
            dockableDetailsStackLayout.IsVisible = !oldState;

            // The up arrow goes with the newly expanded state and the down arrow with the
            // collapsed one, using the themed sources.
            this.dropDownGrayImage.Source = !oldState ? DarkGreyDropUpSource : DarkGreyDropDownSource;

            // The state service is notified after the cell's own view has changed. The early
            // return above skips this call.
            _coreServices.CommonStateService.OnDidExpandColapseCell(item);
        }


        #endregion

        #region Private methods
        /// <summary>
        /// Fills the grid with 45 equal star columns, one 1x1 black box centered in each, to draw a
        /// dotted divider line. Exactly one box goes in each column, so the dot count equals the
        /// column count.
        /// </summary>
        private void AddSpacePointLayout(Grid gridView)
        {
            // The divider always has 45 dots. At a grid width of 300, each column is about 6.67
            // units wide, so the dots sit about 6.67 units apart.
            var defaultColoumnsMargin = 45;
            for (var i = 0; i < defaultColoumnsMargin; i++)
            {
                // Star widths of 1 give every column an equal share of the grid's width, however
                // wide the grid is laid out.
                gridView.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            }
            for (int i = 0; i < defaultColoumnsMargin; i++)
            {
                // A 1-by-1 box centered horizontally in its column forms one dot; its height
                // matches the single one-unit row.
                var boxView = new BoxView() { Color = Color.Black, HorizontalOptions = LayoutOptions.Center, HeightRequest = 1, WidthRequest = 1 };
                gridView.Children.Add(boxView);
                // Setting the column after adding the box still works, because Grid.SetColumn is
                // an attached property that the grid reads at layout time.
                Grid.SetColumn(boxView, i);
            }
        }

        private static ImageSource GetImageSourceForName(string imageName)
        {
            return ImageSource.FromFile(imageName);
        }
        #endregion
    }
}
