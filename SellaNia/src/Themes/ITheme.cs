/*
 * Declares the styling surface the app reads, split into ITheme and IThemeConstants. ITheme is the
 * large set of members named for screens, tints, image files and text. IThemeConstants is a
 * smaller numbered set. ITheme holds one settable CurrentTheme of type IThemeConstants beside
 * read-only members, so the constants object can be replaced at run time. Nearly every member is a
 * string, which leaves any interpretation of a value to whoever binds it. The Xamarin.Forms import
 * is needed for the two Color-typed members.
 */
using Xamarin.Forms;

namespace SellaNia.Themes
{
    /// <summary>
    /// Consumers read every value through getters, and assigning CurrentTheme is the only change
    /// this contract offers. The interface declares no event, so nothing here signals when that
    /// assignment happens.
    /// </summary>
    public interface ITheme
    {
        /// <summary>
        /// Typed as IThemeConstants, the numbered Background, Text, Icon and Button set declared at
        /// the end of this file. Assigning a different constants object swaps that whole set, while
        /// the descriptive members keep their names.
        /// </summary>
        IThemeConstants CurrentTheme { get; set; }

        /// <summary>
        /// Dark when there is light background
        /// Light when there is dark background
        /// </summary>
        string StatusBarBackground { get; }
        /// <summary>
        /// Like most members this is a plain string, so any conversion, such as to a Xamarin.Forms
        /// Color, happens in the consumer, and this contract checks no format.
        /// </summary>
        string NavigationBarBackground { get; }

        /// <summary>
        /// This value used for all images at top navigation and bottom TabBye navigation
        /// </summary>
        string TopNavigationIconColor { get; }

        /// <summary>
        /// These breadcrumb trail values are declared apart from TripReplayStartDateTextColor and
        /// TripReplayEndDateTextColor further down. The two screens therefore get their own members
        /// even when an implementation returns equal strings.
        /// </summary>
        string BreadcrumbTrailTopMenuBackgroundColor { get; }
        string BreadcrumbTrailStartDateTextColor { get; }
        string BreadcrumbTrailEndDateTextColor { get; }



        // ** TUTORIAL section
        /// <summary>
        /// Page 1, 2 and 3
        /// </summary>
        string TutorialBodyTextColor { get; }
        string TutorialPageBackground { get; }
        /// <summary>
        /// Page indicator on the bottom
        /// </summary>
        string SelectedPageIndicatorBackground { get; }
        /// <summary>
        /// Counterpart of SelectedPageIndicatorBackground. Both are required members, so an
        /// implementation must supply a value for each state.
        /// </summary>
        string NotSelectedPageIndicatorBackground { get; }

        /// <summary>
        /// Page 1
        /// </summary>
        string TutorialNextButtonText { get; }

        /// <summary>
        /// Page 2
        /// </summary>
        string TutorialPrevButtonText { get; }

        /// <summary>
        /// Page 3
        /// </summary>
        string ConnectingDeviceIndicatorColor { get; }
        string AcountCreatedSignInTextColor { get; }
        /// <summary>
        /// Background counterpart of AcountCreatedSignInTextColor above. Contrast between the two
        /// depends entirely on the strings an implementation returns.
        /// </summary>
        string AcountCreatedSignInBackgroundColor { get; }


        // ** Authentication
        string EnterAccountInfoPageBackground { get; }

        // ** 1. Enter Mobile Device Password
        string StartProvidingInfoText { get; }
        /// <summary>
        /// This block mixes values named Text with ones named Background. All are plain strings, so
        /// the suffix is the only indication of use.
        /// </summary>
        string InsertMandatoryInfoText { get; }
        string CancelCapText { get; }
        string ContinueCapText { get; }

        // ** Assets
        // Top Header button at SingleHeaderPage.xaml
        string DescriptiveButtonBackground { get; }
        /// <summary>
        /// The three header button backgrounds pair by name with DescriptiveButtonText,
        /// AddNewPoiButtonText and TripReplayButtonText in the Text block below.
        /// </summary>
        string AddNewPoiButtonBackground { get; }
        string TripReplayButtonBackground { get; }


        // ** Resource
        string SlidingPanelBackground { get; }
        /// <summary>
        /// The Resource heading appears twice. This first block holds sliding panel and AssetPOI
        /// background values, and the later one starting at AssetPOIEmailFileName holds image
        /// names.
        /// </summary>
        string SlidingPanelHeaderBackground { get; }
        string AssetPOIBodyBackground { get; }
        string AssetPOIBorderBackground { get; }
        string AssetPOIFooterBackground { get; }
        string AssetPOIContactResourceBackground { get; }

        // ** MAP OVERFLOW
        string ClusterBodyBackground { get; }
        /// <summary>
        /// MAP OVERFLOW also appears twice: here for backgrounds, borders and separators, and later
        /// for the cluster and map type text values, such as SelectedClusterTabText beside
        /// SelectedClusterTabBackground.
        /// </summary>
        string ClusterTabBackground { get; }
        string ClusterListSeparatorColor { get; }
        string SelectedClusterTabBackground { get; }
        string NotSelectedClusterTabBackground { get; }
        string MapTypeBorderColor { get; }
        /// <summary>
        /// Selected and unselected pairs recur through the file: cluster tabs, map type border and
        /// label, sliding menu items and resource list items. Each pair is two independent strings
        /// with no shared default.
        /// </summary>
        string MapTypeSelectedBorderColor { get; }
        string OverflowMenuControlOn { get; }

        // ** Text
        // Top header for Assets
        string AssetHeaderText { get; }
        // Top header for Points od Interests
        string NavigationBarTitle { get; }
        // Top header buttons
        string DescriptiveButtonText { get; }
        string AddNewPoiButtonText { get; }
        string TripReplayButtonText { get; }
        // Sliding panel
        string SlidingPanelHeaderText { get; }
        string AssetPOICurrentLocationText { get; }
        string AssetPOIAddressText { get; }
        string AssetPOIStatusInfoText { get; }
        /// <summary>
        /// Status is split into an info value and a status value, and speed into a value and a
        /// unit, so each half of the label has its own member.
        /// </summary>
        string AssetPOIStatusText { get; }
        string AssetPOISpeedValueText { get; }
        string AssetPOISpeedUnitText { get; }
        string AssetPOIContactResourceText { get; }
        string AssetPOIContactNameText { get; }
        /// <summary>
        /// Enabled and disabled resource states are separate members, and nothing in the contract
        /// derives one from the other.
        /// </summary>
        string AssetPOIResourceEnabledText { get; }
        string AssetPOIResourceDisabledText { get; }
        string AssetPOILastUpdatedByText { get; }
        string AssetPOILastUpdatedText { get; }

        // ** MAP OVERFLOW
        string SelectedClusterTabText { get; }
        string NotSelectedClusterTabText { get; }
        string ClusterTotalNumberText { get; }
        string ClusterItemTitleText { get; }
        string ClusterItemDetailText { get; }
        string MapTypeLabelTextColor { get; }
        string MapTypeSelectedLabelTextColor { get; }

        // ** Icons
        // At top header of app
        string ActionIconTint { get; } // Used for more button and serach button
        /// <summary>
        /// These tints are separate from IThemeConstants.BackIcon at the end of the file, which
        /// belongs to the swappable constants set rather than to ITheme directly.
        /// </summary>
        string TripReplayIconTint { get; }
        string AddPoiIconTint { get; }
        string BackIconTint { get; }
        string SensorIconTint { get; }
        string LocationPinTint { get; }
        string ExpandCollapseIconTint { get; }
        string ExpandCollapseIconDisabledTint { get; }

        // ** Sliding panel
        string AssetPOIEmail { get; }
        string AssetPOIText { get; }
        string AssetPOIPhone { get; }
        /// <summary>
        /// The three contact values Email, Text and Phone each have a Disabled twin declared in the
        /// same order. AssetPOIEmailFileName, AssetPOITextFileName and AssetPOIPhoneFileName below
        /// follow that order too.
        /// </summary>
        string AssetPOIEmailDisabled { get; }
        string AssetPOITextDisabled { get; }
        string AssetPOIPhoneDisabled { get; }
        string TrackingSwipeIndicatorIconTint { get; }

        // ** Backgrounds
        string SearchIconFileName { get; }
        /// <summary>
        /// Every member from SearchIconFileName to LocationPinFileName ends in FileName, even under
        /// the Backgrounds heading. They are strings, so the contract cannot check that a named
        /// file exists.
        /// </summary>
        string MoreIconFileName { get; }
        string HamburgerIconFileName { get; }
        string CheckIconFileName { get; }
        string UncheckIconFileName { get; }
        string AddPoiIconFileName { get; }
        string BackButtonFileName { get; }

        string LocationPinFileName { get; }

        // ** Resource
        string AssetPOIEmailFileName { get; }
        string AssetPOITextFileName { get; }
        string AssetPOIPhoneFileName { get; }

        // ** MAP OVERFLOW
        string MapTypeClearFileName { get; }

        // ** Swipe indicator
        string SwipeIndicatorFileName { get; }

        // ** MenuPage.xaml
        string SlidingMenuSelectedItemIconTint { get; }
        /// <summary>
        /// Selected and unselected menu items each get an icon tint and a text value, four members
        /// in all, next to the header, body and user email values.
        /// </summary>
        string SlidingMenuSelectedItemText { get; }
        string SlidingMenuUnselectedItemIconTint { get; }
        string SlidingMenuUnselectedItemText { get; }
        string SlidingMenuHeaderBackground { get; }
        string SlidingMenuBackground { get; }
        string SlidingMenuUserEmailText { get; }
        string LogoIconTint { get; }
        string DefaultUserProfileFileName { get; }
        /// <summary>
        /// Menu image names for Tracking, Dashboard, Settings, Help and Logo, declared beside
        /// DefaultUserProfileFileName.
        /// </summary>
        string TrackingFileName { get; }
        string DashboardFileName { get; }
        string SettingsFileName { get; }
        string HelpFileName { get; }
        string LogoFileName { get; }


        //Search view

        string SearchEntryTextColor { get; }
        string SearchNavigationPageBackgroundColor { get; }
        string SearchEntryPlaceolderTextColor { get; }
        string SearchCancelButtonColor { get; }
        string SearchBarBackgroundColor { get; }
        /// <summary>
        /// Search view values cover the entry and its placeholder, the cancel button, the bar, the
        /// buttons in normal, disabled and selected-border states, and the empty screen background
        /// and detail text.
        /// </summary>
        string SearchButtonsBackgroundColor { get; }
        string SearchButtonsTextColor { get; }
        string SearchButtonsDisabledTextColor { get; }
        string SearchSelectedButtonBorderColor { get; }
        string SearchEmptyScreenBackgroundColor { get; }
        string SearchEmptyScreenDetailTextColor { get; }

        // TripReplay view
        string TripReplayStartDateTextColor { get; }
        string TripReplayEndDateTextColor { get; }
        string TripReplayPageBackgroundColor { get; }

        /// <summary>
        /// Trip list members sit among trip replay ones. TripReplayFooterTextColor and
        /// TripListFooterBackgroundColor are separate members although both name a footer.
        /// </summary>
        string TripListTopMenuBackgroundColor { get; }
        string TripReplaySeparatorColor { get; }
        string TripReplayFooterTextColor { get; }
        string TripListFooterBackgroundColor { get; }

        // **Background
        string ArrowToRightIconFileName { get; }
        string DropDownImageFileName { get; }
        string CalendarImageFileName { get; }
        /// <summary>
        /// Seven Sign image names, for Crash, Speeding, Braking, Cornering, Racing, Acceleration
        /// and Alert, are followed by TripTotalInfoIconName.
        /// </summary>
        string CrashSignFileName { get; }
        string SpeedingSignFileName { get; }
        string BrakingSignFileName { get; }
        string CorneringSignFileName { get; }
        string RacingSignFileName { get; }
        string AccelerationSignFileName { get; }
        string AlertSignFileName { get; }
        string TripTotalInfoIconName { get; }

        // **Tint
        string ArrowToRightIconColor { get; }
        string DropDownImageIconColor { get; }
        string CalendarImageIconColor { get; }
        /// <summary>
        /// Tints in this block match the image names above by prefix, for example CrashSignFileName
        /// with CrashSignIconColor. The pairing exists by name only.
        /// </summary>
        string CrashSignIconColor { get; }
        string SpeedingSignIconColor { get; }
        string BrakingSignIconColor { get; }
        string CorneringSignIconColor { get; }
        string RacingSignIconColor { get; }
        string AccelerationSignIconColor { get; }
        string TripTotalInfoIconColor { get; }

        //TripListTotalInfoControl
        string TripListTotalInfoBodyTextColor { get; }

        // Background
        string DistanceFileName { get; }
        /// <summary>
        /// Four image names, Distance, Duration, Fuel and Idling, each match one of the four
        /// IconColor members that follow by prefix.
        /// </summary>
        string DurationFileName { get; }
        string FuelFileName { get; }
        string IdlingFileName { get; }

        // Tint
        string DistanceIconColor { get; }
        string DurationIconColor { get; }
        string FuelIconColor { get; }
        string IdlingIconColor { get; }

        //TripsList
        string TripsListIconColor { get; }
        string TripListItemBackground { get; }
        string TripListItemDetailText { get; }

        // Background
        string TripGreyIconName { get; }
        /// <summary>
        /// The eight image names here and the eight tints below appear in the same order.
        /// TripGreyIconName pairs with TripGreyIconColor, and PrivateTripFileName with
        /// PrivateTripIconColor.
        /// </summary>
        string TripListBlackIconName { get; }
        string OvalImageFileName { get; }
        string OvalFilledImageFileName { get; }
        string DarkGrayDropDownImageFileName { get; }
        string DarkGrayDropUpImageFileName { get; }
        string BusinessTripFileName { get; }
        string PrivateTripFileName { get; }

        // Tint
        string TripGreyIconColor { get; }
        string TripListBlackIconColor { get; }
        string OvalImageIconColor { get; }
        string OvalFilledImageIconColor { get; }
        string DarkGrayDropDownImageIconColor { get; }
        string DarkGrayDropUpImageIconColor { get; }
        string BusinessTripIconColor { get; }
        string PrivateTripIconColor { get; }


        // TripReplay 

        string TripReplayTooltipTripDateTimeTextColor { get; }
        string TripReplayTooltipTripLocationTextColor { get; }
        string TripReplayTooltipTripSpeedValueTextColor { get; }
        string TripReplayTooltipTripSpeedUnitTextColor { get; }
        string TripReplayPlaySpeedTextColor { get; }
        string TripReplaySliderBackgroundColor { get; }
        /// <summary>
        /// Next and Prev each have a normal and a disabled background, declared as separate members
        /// rather than one value plus a state flag.
        /// </summary>
        string TripReplayPlayButtonBackgroundColor { get; }
        string TripReplayNextButtonBackgroundColor { get; }
        string TripReplayPrevButtonBackgroundColor { get; }
        string TripReplayNextDisabledButtonBackgroundColor { get; }
        string TripReplayPrevDisabledButtonBackgroundColor { get; }
        string TripReplayBackToHomeButtonBackgroundColor { get; }

        //PoiDetails

        Color PoiTitleBackgroundDefaultColor { get; }
        /// <summary>
        /// One of only two Color-typed members in ITheme, with PoiTitleBackgroundDefaultColor just
        /// above. They return Xamarin.Forms Color values, which is why the file imports that
        /// namespace.
        /// </summary>
        Color PoiTitleBackgroundColorPaleRed { get; }

        string PoiContinueButtonTextColor { get; }
        string PoiCancelButtonTextColor { get; }

        string PoiPostalZipCodePlaceholderTextColor { get; }
        /// <summary>
        /// Each address field (postal or zip code, province or state, city, unit, street number)
        /// has a placeholder value and a text value, with the placeholder declared first.
        /// </summary>
        string PoiPostalZipCodeTextColor { get; }

        string PoiProvinceStatePlaceholderTextColor { get; }
        string PoiProvinceStateTextColor { get; }

        string PoiCityPlaceholderTextColor { get; }
        string PoiCityTextColor { get; }

        string PoiUnitPlaceholderTextColor { get; }
        string PoiUnitTextColor { get; }

        string PoiStreetNumberPlaceholderTextColor { get; }
        string PoiStreetNumberTextColor { get; }

        string PoiTitlePlaceholderColor { get; }
        string PoiTitleTextColor { get; }
        /// <summary>
        /// The title field adds a third value for description error text on top of its placeholder
        /// and text pair.
        /// </summary>
        string PoiTitleDescriptionErrorTextColor { get; }

        string PoiTopDescription { get; }
        string PoiHeaderTitleColor { get; }
        string PoiHeaderBackgroundColor { get; }

        string PoiScreenBackgroundColor { get; }
    
        //ResourcesList
        string ResourceListPageBackgroundColor { get; }
        string ResourceListViewBackgroundColor { get; }
        string ResourceListViewSeparatorColor { get; }
        /// <summary>
        /// Selected and not-selected list items each have a background, description text and status
        /// text: three members per state, in the same order.
        /// </summary>
        string SelectedResourceListItemBackgroundColor { get; }
        string SelectedResourceListItemDescriptionTextColor { get; }
        string SelectedResourceListItemStatusTextColor { get; }
        string NotSelectedResourceListItemBackgroundColor { get; }
        string NotSelectedResourceListItemDescriptionTextColor { get; }
        string NotSelectedResourceListItemStatusTextColor { get; }

        string ResourceListButtonLayoutBackgroundColor { get; }
        string ResourceListCancelButtonTextColor { get; }
        string ResourceListAssignButtonTextColor { get; }

        string ResourceListDialogOutsideBackgroundColor { get; }
        string ResourceListDialogBackgroundColor { get; }
        /// <summary>
        /// Dialog values cover the outside and inner backgrounds, three text values, and cancel and
        /// assign button text. They are distinct from the list's own cancel and assign button
        /// members above.
        /// </summary>
        string ResourceListDialogAssignNewResourceTextColor { get; }
        string ResourceListDialogPleaseEnterTheFullNameTextColor { get; }
        string ResourceListDialogEnterFullNameTextColor { get; }
        string ResourceListDialogCancelButtonTextColor { get; }
        string ResourceListDialogAssignButtonTextColor { get; }

        string SettingsColoredTableViewHeaderColor { get; }
        string SettingsSwitchControlOn { get; }

        //SensorView
        string SensorMainHeadingBackgroundColor { get; }
        string SensorTopNavigationIconColor { get; }
        string SensorMainHeadingTextColor { get; }
        string SensorLabelText { get; }
        /// <summary>
        /// Sensor label and value text are separate members. SensorsIconTint below is distinct from
        /// SensorIconTint in the header icon block, and SensorTopNavigationIconColor is distinct
        /// from TopNavigationIconColor.
        /// </summary>
        string SensorValueText { get; }

        string SensorsIconTint { get; }

        string ContinueButtonText { get; }
        string AddNewDeviceButtonText { get; }

        #region Background

        /// <summary>
        /// The About screen members are wrapped in regions rather than comment headings, with a
        /// single member in each region.
        /// </summary>
        string AboutScreenBackground { get; }

        #endregion

        #region Text

        string AboutTermsTextColor { get; }

        #endregion

        /// <summary>
        /// Map type overflow, earth and road image names follow the About regions, and
        /// PrivacyPolicyFileName ends the interface.
        /// </summary>
        string MapTypeOverflowFileName { get; }
        string EarthImageFileName { get; }
        string RoadImageFileName { get; }

        string PrivacyPolicyFileName { get; }
    }

    /// <summary>
    /// The numbered set of styling values that ITheme.CurrentTheme holds, so assigning another
    /// implementation replaces all of them at once. The numbers imply no order or ranking; meaning
    /// comes only from the doc comments and from the members that read them. Every member is a
    /// get-only string except IsAddLoginLogoPadding.
    /// </summary>
    public interface IThemeConstants
    {
        // Side menu color
        string Background1 { get; }

        /// <summary>
        /// General background
        /// </summary>        
        string Background2 { get; }

        /// <summary>
        /// Used for red sign on asset list
        /// </summary>
        string Background3 { get; }

        /// <summary>
        /// Used for blue sign on asset list
        /// </summary>
        string Background4 { get; }

        /// <summary>
        /// General background for text fields
        /// </summary>
        string Background5 { get; }

        /// <summary>
        /// Text1 through Text3 carry no doc comment; the numbered text values run up to Text12.
        /// </summary>
        string Text1 { get; }
        string Text2 { get; }

        string Text3 { get; }

        /// <summary>
        /// Top header navigation text (Assets and Points of Interest labels)
        /// </summary>
        string Text4 { get; }

        /// <summary>
        /// Breadcrum trail date
        /// </summary>
        string Text5 { get; }

        /// <summary>
        /// Asset list item title and trip replay title
        /// </summary>
        string Text6 { get; }

        /// <summary>
        /// Asset list item subtitle
        /// </summary>
        string Text7 { get; }

        /// <summary>
        /// Login > Without account* help text
        /// </summary>
        string Text8 { get; }

        /// <summary>
        /// Login and Terms fields text
        /// </summary>
        string Text9 { get; }

        /// <summary>
        ///  Login nad Terms field placeholders
        /// </summary>
        string Text10 { get; }

        /// <summary>
        ///  Buttons (red and blue) text
        /// </summary>
        string Text11 { get; }

        /// <summary>
        ///  Sensors labels
        /// </summary>
        string Text12 { get; }

        /// <summary>
        /// Icon1 through Icon6 are strings like the Background and Text members; Icon1 and Icon4
        /// are undocumented, and this contract fixes no format for any of them.
        /// </summary>
        string Icon1 { get; }

        /// <summary>
        /// While Driving view white cross close icon
        /// </summary>
        string Icon2 { get; }

        /// <summary>
        /// Asset List gray cluster icon
        /// </summary>
        string Icon3 { get; }

        string Icon4 { get; }

        /// <summary>
        /// Login > Sync your data > Check box image
        /// </summary>
        string Icon5 { get; }

        /// <summary>
        /// Login and Terms screen fields icons
        /// </summary>
        string Icon6 { get; }

        /// <summary>
        /// Login and Terms screen default button
        /// </summary>
        string Button1 { get; }

        /// <summary>
        ///  Login screen Without account button
        /// </summary>
        string Button2 { get; }

        /// <summary>
        ///  Login screen Sync your data message at bottom
        /// </summary>
        string Button3 { get; }

        /// <summary>
        ///  Login screen count button
        /// </summary>
        string Button4 { get; }

        /// <summary>
        ///  Side menu selected button
        /// </summary>
        string Button5 { get; }

        /// <summary>
        ///  Use email button on POI-while driving screen
        /// </summary>
        string Button6 { get; }

        /// <summary>
        /// Named icon and tint values follow the numbered ones. LogoTint is a separate string from
        /// LogoIconTint on ITheme.
        /// </summary>
        string LogoIcon { get; }
        string MenuSliderIcon { get; }
        string PoweredByIcon { get; }
        string LogoTint { get; }
        string EmailIcon { get; }
        string PasswordIcon { get; }
        string ClearIcon { get; }
        string CheckboxIcon { get; }
        string UncheckboxIcon { get; }

        string BackIcon { get; }

        /// <summary>
        /// The only bool in IThemeConstants, so each constants set carries this flag independently
        /// of its string values.
        /// </summary>
        bool IsAddLoginLogoPadding { get; }
    }

}
