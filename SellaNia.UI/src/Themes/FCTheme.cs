using SellaNia.Themes;
using SellaNia.UI.Colors;
namespace SellaNia.UI.Themes
{
    /// <summary>
    /// Visual theme/branding specific to ZENLANIX
    /// </summary>
    public class FCTheme : ITheme
    {
        /// <summary>
        /// Theme constants file
        /// </summary>
        public IThemeConstants CurrentTheme { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SellaNia.UI.Themes.FCTheme" /> class.
        /// </summary>
        /// <param name="themeConst">Theme const.</param>
        public FCTheme(IThemeConstants themeConst)
        {
            // Every colour property below reads CurrentTheme again on each access rather than
            // copying values here, so assigning a different IThemeConstants to the public setter
            // later changes what all of them return from then on. There is no null check: a null
            // themeConst is stored as is, and the first read of any palette-backed property then
            // throws NullReferenceException. A few members do not go through CurrentTheme and
            // ignore the palette entirely: DevicesListViewSeparator, DeviceIdText, AssetTitleText,
            // PoiTitleBackgroundDefaultColor and PoiTitleBackgroundColorPaleRed come from
            // CustomColors, and most icon file names are fixed literals. With
            // DALDEDEXSyrafenConstTheme as the palette, StatusBarBackground and
            // NavigationBarBackground both resolve to Background3 "#303030", NavigationBarTitle
            // resolves to Text8 "#FFFFFF", and LogoIconTint follows LogoTint, which that palette
            // maps to Icon1 "#4B286D".
            CurrentTheme = themeConst;
        }

        #region Common Colors (used in multiple theme element)

        /// <summary>
        /// Gets the status bar background.
        /// </summary>
        /// <value>The string color.</value>
        public string StatusBarBackground => CurrentTheme.Background3;

        /// <summary>
        /// Gets the navigation bar background.
        /// </summary>
        /// <value>The navigation bar background.</value>
        public string NavigationBarBackground => CurrentTheme.Background3;

        /// <summary>
        /// Gets the top navigation icon color.
        /// </summary>
        /// <value>The top navigation icon color.</value>
        public string TopNavigationIconColor => CurrentTheme.Background4;

        #endregion Common Colors (used in multiple theme element)

        #region Breadcrumb Trail Page

        /// <summary>
        /// Gets the breadcrumb trail top menu background color.
        /// </summary>
        /// <value>The breadcrumb trail top menu background color.</value>
        public string BreadcrumbTrailTopMenuBackgroundColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the breadcrumb trail start date text color.
        /// </summary>
        /// <value>The breadcrumb trail start date text color.</value>
        public string BreadcrumbTrailStartDateTextColor => CurrentTheme.Text8;

        /// <summary>
        /// Gets the breadcrumb trail end date text color.
        /// </summary>
        /// <value>The breadcrumb trail end date text color.</value>
        public string BreadcrumbTrailEndDateTextColor => CurrentTheme.Text8;

        /// <summary>
        /// Gets the breadcrumb trail tooltip trip date time text color.
        /// </summary>
        /// <value>The breadcrumb trail tooltip trip date time text color.</value>
        public string BreadcrumbTrailTooltipTripDateTimeTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the breadcrumb trail tooltip trip speed value text color.
        /// </summary>
        /// <value>The breadcrumb trail tooltip trip speed value text color.</value>
        public string BreadcrumbTrailTooltipTripSpeedValueTextColor => CurrentTheme.Text6;

        /// <summary>
        /// Gets the breadcrumb trail tooltip trip speed unit text color.
        /// </summary>
        /// <value>The breadcrumb trail tooltip trip speed unit text color.</value>
        public string BreadcrumbTrailTooltipTripSpeedUnitTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the breadcrumb trail tooltip trip location text color.
        /// </summary>
        /// <value>The breadcrumb trail tooltip trip location text color.</value>
        public string BreadcrumbTrailTooltipTripLocationTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the breadcrumb trail tooltip trip reason code text color.
        /// </summary>
        /// <value>The breadcrumb trail tooltip trip reason code text color.</value>
        public string BreadcrumbTrailTooltipTripReasonCodeTextColor => CurrentTheme.Text3;

        #endregion Breadcrumb Trail Page

        #region DeviceList Page

        /// <summary>
        /// Gets the device list page background.
        /// </summary>
        /// <value>The device list page background.</value>
        public string DeviceListPageBackground => CurrentTheme.Background5;

        /// <summary>
        /// Gets the devices list view separator.
        /// </summary>
        /// <value>The devices list view separator.</value>
        public string DevicesListViewSeparator => CustomColors.Black;

        /// <summary>
        /// Gets the devices list view cell background.
        /// </summary>
        /// <value>The devices list view cell background.</value>
        public string DevicesListViewCellBackground => CurrentTheme.Background4;

        /// <summary>
        /// Gets the device id text.
        /// </summary>
        /// <value>The device id text.</value>
        public string DeviceIdText => CustomColors.Black;

        /// <summary>
        /// Gets the asset title text.
        /// </summary>
        /// <value>The asset title text.</value>
        public string AssetTitleText => CustomColors.Gray_5;

        #endregion DeviceList Page

        #region Login Page

        /// <summary>
        /// Gets the login page background.
        /// </summary>
        /// <value>The login page background.</value>
        public string EnterAccountInfoPageBackground => CurrentTheme.Background4;

        /// <summary>
        /// Gets the start providing information text.
        /// </summary>
        /// <value>The start providing information text.</value>
        public string StartProvidingInfoText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the insert mandatory information text.
        /// </summary>
        /// <value>The insert mandatory information text.</value>
        public string InsertMandatoryInfoText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the cancel cap text.
        /// </summary>
        /// <value>The cancel cap text.</value>
        public string CancelCapText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the continue cap text.
        /// </summary>
        /// <value>The continue cap text.</value>
        public string ContinueCapText => CurrentTheme.Text4;
        #endregion Login Page

        #region Tutorial Screen

        /// <summary>
        /// Gets the tutorial body text color.
        /// </summary>
        /// <value>The tutorial body text color.</value>
        public string TutorialBodyTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the tutorial page background.
        /// </summary>
        /// <value>The tutorial page background.</value>
        public string TutorialPageBackground => CurrentTheme.Background4;

        /// <summary>
        /// Gets the selected page indicator background.
        /// </summary>
        /// <value>The selected page indicator background.</value>
        public string SelectedPageIndicatorBackground => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the not selected page indicator background.
        /// </summary>
        /// <value>The not selected page indicator background.</value>
        public string NotSelectedPageIndicatorBackground => CurrentTheme.Icon3;

        /// <summary>
        /// Gets the tutorial next button text.
        /// </summary>
        /// <value>The tutorial next button text.</value>
        public string TutorialNextButtonText => CurrentTheme.Button1;

        /// <summary>
        /// Gets the tutorial previous button text.
        /// </summary>
        /// <value>The tutorial previous button text.</value>
        public string TutorialPrevButtonText => CurrentTheme.Button4;
        #endregion Tutorial Screen

        #region Connect Screen

        /// <summary>
        /// Gets the connecting device indicator color.
        /// </summary>
        /// <value>The connecting device indicator color.</value>
        public string ConnectingDeviceIndicatorColor => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the acount created sign in text color.
        /// </summary>
        /// <value>The acount created sign in text color.</value>
        public string AcountCreatedSignInTextColor => CurrentTheme.Text8;

        /// <summary>
        /// Gets the acount created sign in background color.
        /// </summary>
        /// <value>The acount created sign in background color.</value>
        public string AcountCreatedSignInBackgroundColor => CurrentTheme.Button1;

        /// <summary>
        /// Gets the descriptive button background.
        /// </summary>
        /// <value>The descriptive button background.</value>
        public string DescriptiveButtonBackground => CurrentTheme.Background5;

        /// <summary>
        /// Gets the add new POI button background.
        /// </summary>
        /// <value>The add new POI button background.</value>
        public string AddNewPoiButtonBackground => CurrentTheme.Button1;

        /// <summary>
        /// Gets the trip replay button background.
        /// </summary>
        /// <value>The trip replay button background.</value>
        public string TripReplayButtonBackground => CurrentTheme.Button1;
        #endregion Connect Screen

        #region SlidingPanel Control

        /// <summary>
        /// Gets the sliding panel background.
        /// </summary>
        /// <value>The sliding panel background.</value>
        public string SlidingPanelBackground => CurrentTheme.Background3;

        /// <summary>
        /// Gets the sliding panel header background.
        /// </summary>
        /// <value>The sliding panel header background.</value>
        public string SlidingPanelHeaderBackground => CurrentTheme.Background3;

        /// <summary>
        /// Gets the asset POI body background.
        /// </summary>
        /// <value>The asset POI body background.</value>
        public string AssetPOIBodyBackground => CurrentTheme.Background4;

        /// <summary>
        /// Gets the asset POI border background.
        /// </summary>
        /// <value>The asset POI border background.</value>
        public string AssetPOIBorderBackground => CurrentTheme.Background5;

        /// <summary>
        /// Gets the asset POI footer background.
        /// </summary>
        /// <value>The asset POI footer background.</value>
        public string AssetPOIFooterBackground => CurrentTheme.Background5;

        /// <summary>
        /// Gets the asset POI contact resource background.
        /// </summary>
        /// <value>The asset POI contact resource background.</value>
        public string AssetPOIContactResourceBackground => CurrentTheme.Background5;

        /// <summary>
        /// Gets the cluster body background.
        /// </summary>
        /// <value>The cluster body background.</value>
        public string ClusterBodyBackground => CurrentTheme.Background4;

        /// <summary>
        /// Gets the cluster tab background.
        /// </summary>
        /// <value>The cluster tab background.</value>
        public string ClusterTabBackground => CurrentTheme.Background3;

        /// <summary>
        /// Gets the cluster list separator color.
        /// </summary>
        /// <value>The cluster list separator color.</value>
        public string ClusterListSeparatorColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the selected cluster tab background.
        /// </summary>
        /// <value>The selected cluster tab background.</value>
        public string SelectedClusterTabBackground => CurrentTheme.Button1;

        /// <summary>
        /// Gets the not selected cluster tab background.
        /// </summary>
        /// <value>The not selected cluster tab background.</value>
        public string NotSelectedClusterTabBackground => CurrentTheme.Background3;
        #endregion SlidingPanel Control

        #region Overflow Menu

        /// <summary>
        /// Button1 is shared by many accent elements, including SettingsSwitchControlOn, the
        /// cluster tab selection, the trip replay buttons and the resource assign buttons. Changing
        /// Button1 in a palette therefore recolours all of them together, and this one should be
        /// mapped to another slot if it alone needs to differ. With DALDEDEXSyrafenConstTheme this
        /// value is "#248700", the same value that palette gives Text4 and Button3.
        /// </summary>
        public string OverflowMenuControlOn => CurrentTheme.Button1;
        #endregion Overflow Menu

        #region Navigation Bar Items Colors

        /// <summary>
        /// Gets the asset header text.
        /// </summary>
        /// <value>The asset header text.</value>
        public string AssetHeaderText => CurrentTheme.Text5;

        /// <summary>
        /// Gets the navigation bar title.
        /// </summary>
        /// <value>The navigation bar title.</value>
        public string NavigationBarTitle => CurrentTheme.Text8;

        /// <summary>
        /// Gets the descriptive button text.
        /// </summary>
        /// <value>The descriptive button text.</value>
        public string DescriptiveButtonText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the add new POI button text.
        /// </summary>
        /// <value>The add new POI button text.</value>
        public string AddNewPoiButtonText => CurrentTheme.Text8;

        /// <summary>
        /// Gets the trip replay button text.
        /// </summary>
        /// <value>The trip replay button text.</value>
        public string TripReplayButtonText => CurrentTheme.Text8;

        /// <summary>
        /// Gets the sliding panel header text.
        /// </summary>
        /// <value>The sliding panel header text.</value>
        public string SlidingPanelHeaderText => CurrentTheme.Text8;

        /// <summary>
        /// Gets the asset POI current location text.
        /// </summary>
        /// <value>The asset POI current location text.</value>
        public string AssetPOICurrentLocationText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the asset POI address text.
        /// </summary>
        /// <value>The asset POI address text.</value>
        public string AssetPOIAddressText => CurrentTheme.Text7;

        /// <summary>
        /// Gets the asset POI status info text.
        /// </summary>
        /// <value>The asset POI status info text.</value>
        public string AssetPOIStatusInfoText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the asset POI status text.
        /// </summary>
        /// <value>The asset POI status text.</value>
        public string AssetPOIStatusText => CurrentTheme.Text7;

        /// <summary>
        /// Gets the asset POI speed value text.
        /// </summary>
        /// <value>The asset POI speed value text.</value>
        public string AssetPOISpeedValueText => CurrentTheme.Text6;

        /// <summary>
        /// Gets the asset POI speed unit text.
        /// </summary>
        /// <value>The asset POI speed unit text.</value>
        public string AssetPOISpeedUnitText => CurrentTheme.Text6;

        /// <summary>
        /// Gets the asset POI contact resource text.
        /// </summary>
        /// <value>The asset POI contact resource text.</value>
        public string AssetPOIContactResourceText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the asset POI contact name text.
        /// </summary>
        /// <value>The asset POI contact name text.</value>
        public string AssetPOIContactNameText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the asset POI resource enabled text.
        /// </summary>
        /// <value>The asset POI resource enabled text.</value>
        public string AssetPOIResourceEnabledText => CurrentTheme.Text6;

        /// <summary>
        /// Gets the asset POI resource disabled text.
        /// </summary>
        /// <value>The asset POI resource disabled text.</value>
        public string AssetPOIResourceDisabledText => CurrentTheme.Text11;

        /// <summary>
        /// Gets the asset POI last updated by text.
        /// </summary>
        /// <value>The asset POI last updated by text.</value>
        public string AssetPOILastUpdatedByText => CurrentTheme.Text11;

        /// <summary>
        /// Gets the asset POI last updated text.
        /// </summary>
        /// <value>The asset POI last updated text.</value>
        public string AssetPOILastUpdatedText => CurrentTheme.Text7;

        /// <summary>
        /// Gets the selected cluster tab text.
        /// </summary>
        /// <value>The selected cluster tab text.</value>
        public string SelectedClusterTabText => CurrentTheme.Text8;

        /// <summary>
        /// Gets the not selected cluster tab text.
        /// </summary>
        /// <value>The not selected cluster tab text.</value>
        public string NotSelectedClusterTabText => CurrentTheme.Text7;

        /// <summary>
        /// Gets the cluster total items number text.
        /// </summary>
        /// <value>The cluster total items number text.</value>
        public string ClusterTotalNumberText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the cluster item title text.
        /// </summary>
        /// <value>The cluster item title text.</value>
        public string ClusterItemTitleText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the cluster item detail text.
        /// </summary>
        /// <value>The cluster item detail text.</value>
        public string ClusterItemDetailText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the asset POI email disabled.
        /// </summary>
        /// <value>The asset POI email disabled.</value>
        public string AssetPOIEmailDisabled => CurrentTheme.Text11;

        /// <summary>
        /// Gets the asset POI text disabled.
        /// </summary>
        /// <value>The asset POI text disabled.</value>
        public string AssetPOITextDisabled => CurrentTheme.Text11;

        /// <summary>
        /// Gets the asset POI phone disabled.
        /// </summary>
        /// <value>The asset POI phone disabled.</value>
        public string AssetPOIPhoneDisabled => CurrentTheme.Text11;

        /// <summary>
        /// Gets the tracking swipe indicator icon tint.
        /// </summary>
        /// <value>The tracking swipe indicator icon tint.</value>
        public string TrackingSwipeIndicatorIconTint => CurrentTheme.Button1;

        /// <summary>
        /// Gets the map type label text color.
        /// </summary>
        /// <value>The map type label text color.</value>
        public string MapTypeLabelTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the map type selected label text color.
        /// </summary>
        /// <value>The map type selected label text color.</value>
        public string MapTypeSelectedLabelTextColor => CurrentTheme.Text6;

        /// <summary>
        /// Gets the map type border color.
        /// </summary>
        /// <value>The map type border color.</value>
        public string MapTypeBorderColor => CurrentTheme.Icon2;

        /// <summary>
        /// Gets the map type selected border color.
        /// </summary>
        /// <value>The map type selected border color.</value>
        public string MapTypeSelectedBorderColor => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the sliding menu selected item icon tint.
        /// </summary>
        /// <value>The sliding menu selected item icon tint.</value>
        public string SlidingMenuSelectedItemIconTint => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the sliding menu selected item text.
        /// </summary>
        /// <value>The sliding menu selected item text.</value>
        public string SlidingMenuSelectedItemText => CurrentTheme.Text6;

        /// <summary>
        /// Gets the sliding menu unselected item icon tint.
        /// </summary>
        /// <value>The sliding menu unselected item icon tint.</value>
        public string SlidingMenuUnselectedItemIconTint => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the sliding menu unselected item text.
        /// </summary>
        /// <value>The sliding menu unselected item text.</value>
        public string SlidingMenuUnselectedItemText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the sliding menu header background.
        /// </summary>
        /// <value>The sliding menu header background.</value>
        public string SlidingMenuHeaderBackground => CurrentTheme.Background3;

        /// <summary>
        /// Gets the sliding menu background.
        /// </summary>
        /// <value>The sliding menu background.</value>
        public string SlidingMenuBackground => CurrentTheme.Background4;

        /// <summary>
        /// Gets the sliding menu user email text.
        /// </summary>
        /// <value>The sliding menu user email text.</value>
        public string SlidingMenuUserEmailText => CurrentTheme.Text8;

        /// <summary>
        /// Gets the logo icon tint.
        /// </summary>
        /// <value>The logo icon tint.</value>
        public string LogoIconTint => CurrentTheme.LogoTint;

        #endregion Navigation Bar Items Colors

        #region Poi Details

        /// <summary>
        /// Gets the poi screen background color.
        /// </summary>
        /// <value>The poi screen background color.</value>
        public string PoiScreenBackgroundColor => CurrentTheme.Background4;

        /// <summary>
        /// Gets the poi header background color.
        /// </summary>
        /// <value>The poi header background color.</value>
        public string PoiHeaderBackgroundColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the poi header title color.
        /// </summary>
        /// <value>The poi header title color.</value>
        public string PoiHeaderTitleColor => CurrentTheme.Text8;

        /// <summary>
        /// Gets the poi top description.
        /// </summary>
        /// <value>The poi top description.</value>
        public string PoiTopDescription => CurrentTheme.Text3;

        /// <summary>
        /// Gets the poi title description error text color.
        /// </summary>
        /// <value>The poi title description error text color.</value>
        public string PoiTitleDescriptionErrorTextColor => CurrentTheme.Text10;

        /// <summary>
        /// Gets the poi title text color.
        /// </summary>
        /// <value>The poi title text color.</value>
        public string PoiTitleTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the poi title placeholder color.
        /// </summary>
        /// <value>The poi title placeholder color.</value>
        public string PoiTitlePlaceholderColor => CurrentTheme.Text12;

        /// <summary>
        /// Gets the poi street number text color.
        /// </summary>
        /// <value>The poi street number text color.</value>
        public string PoiStreetNumberTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the poi street number placeholder text color.
        /// </summary>
        /// <value>The poi street number placeholder text color.</value>
        public string PoiStreetNumberPlaceholderTextColor => CurrentTheme.Text12;

        /// <summary>
        /// Gets the poi unit text color.
        /// </summary>
        /// <value>The poi unit text color.</value>
        public string PoiUnitTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the poi unit placeholder text color.
        /// </summary>
        /// <value>The poi unit placeholder text color.</value>
        public string PoiUnitPlaceholderTextColor => CurrentTheme.Text12;

        /// <summary>
        /// Gets the poi city text color.
        /// </summary>
        /// <value>The poi city text color.</value>
        public string PoiCityTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the poi city placeholder text color.
        /// </summary>
        /// <value>The poi city placeholder text color.</value>
        public string PoiCityPlaceholderTextColor => CurrentTheme.Text12;

        /// <summary>
        /// Gets the poi province state text color.
        /// </summary>
        /// <value>The poi province state text color.</value>
        public string PoiProvinceStateTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the poi province state placeholder text color.
        /// </summary>
        /// <value>The poi province state placeholder text color.</value>
        public string PoiProvinceStatePlaceholderTextColor => CurrentTheme.Text12;

        /// <summary>
        /// Gets the poi postal zip code text color.
        /// </summary>
        /// <value>The poi postal zip code text color.</value>
        public string PoiPostalZipCodeTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the poi postal zip code placeholder text color.
        /// </summary>
        /// <value>The poi postal zip code placeholder text color.</value>
        public string PoiPostalZipCodePlaceholderTextColor => CurrentTheme.Text12;

        /// <summary>
        /// Gets the poi cancel button text color.
        /// </summary>
        /// <value>The poi cancel button text color.</value>
        public string PoiCancelButtonTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the poi continue button text color.
        /// </summary>
        /// <value>The poi continue button text color.</value>
        public string PoiContinueButtonTextColor => CurrentTheme.Text6;

        /// <summary>
        /// Gets the poi title background default color.
        /// </summary>
        /// <value>The poi title background default color.</value>
        public Xamarin.Forms.Color PoiTitleBackgroundDefaultColor => CustomColors.DefaultColor;

        /// <summary>
        /// Gets the poi title background color pale red.
        /// </summary>
        /// <value>The poi title background color pale red.</value>
        public Xamarin.Forms.Color PoiTitleBackgroundColorPaleRed => CustomColors.IndianRed;
        #endregion Poi Details

        #region Resource List

        /// <summary>
        /// Gets the resource list page background color.
        /// </summary>
        /// <value>The resource list page background color.</value>
        public string ResourceListPageBackgroundColor => CurrentTheme.Background4;

        /// <summary>
        /// Gets the resource list view background color.
        /// </summary>
        /// <value>The resource list view background color.</value>
        public string ResourceListViewBackgroundColor => CurrentTheme.Background4;

        /// <summary>
        /// Gets the resource list view separator color.
        /// </summary>
        /// <value>The resource list view separator color.</value>
        public string ResourceListViewSeparatorColor => CurrentTheme.Background5;

        /// <summary>
        /// Gets the selected resource list item background color.
        /// </summary>
        /// <value>The selected resource list item background color.</value>
        public string SelectedResourceListItemBackgroundColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the selected resource list item description text color.
        /// </summary>
        /// <value>The selected resource list item description text color.</value>
        public string SelectedResourceListItemDescriptionTextColor => CurrentTheme.Text8;

        /// <summary>
        /// Gets the selected resource list item status text color.
        /// </summary>
        /// <value>The selected resource list item status text color.</value>
        public string SelectedResourceListItemStatusTextColor => CurrentTheme.Text8;

        /// <summary>
        /// Gets the not selected resource list item background color.
        /// </summary>
        /// <value>The not selected resource list item background color.</value>
        public string NotSelectedResourceListItemBackgroundColor => CurrentTheme.Background4;

        /// <summary>
        /// Gets the not selected resource list item description text color.
        /// </summary>
        /// <value>The not selected resource list item description text color.</value>
        public string NotSelectedResourceListItemDescriptionTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the not selected resource list item status text color.
        /// </summary>
        /// <value>The not selected resource list item status text color.</value>
        public string NotSelectedResourceListItemStatusTextColor => CurrentTheme.Text11;

        /// <summary>
        /// Gets the resource list button layout background color.
        /// </summary>
        /// <value>The resource list button layout background color.</value>
        public string ResourceListButtonLayoutBackgroundColor => CurrentTheme.Background5;

        /// <summary>
        /// Gets the resource list cancel button text color.
        /// </summary>
        /// <value>The resource list cancel button text color.</value>
        public string ResourceListCancelButtonTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the resource list assign button text color.
        /// </summary>
        /// <value>The resource list assign button text color.</value>
        public string ResourceListAssignButtonTextColor => CurrentTheme.Button1;

        /// <summary>
        /// Gets the resource list dialog outside background color.
        /// </summary>
        /// <value>The resource list dialog outside background color.</value>
        public string ResourceListDialogOutsideBackgroundColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the resource list dialog background color.
        /// </summary>
        /// <value>The resource list dialog background color.</value>
        public string ResourceListDialogBackgroundColor => CurrentTheme.Background4;

        /// <summary>
        /// Gets the resource list dialog assign new resource text color.
        /// </summary>
        /// <value>The resource list dialog assign new resource text color.</value>
        public string ResourceListDialogAssignNewResourceTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the resource list dialog please enter the full name text color.
        /// </summary>
        /// <value>The resource list dialog please enter the full name text color.</value>
        public string ResourceListDialogPleaseEnterTheFullNameTextColor => CurrentTheme.Text7;

        /// <summary>
        /// Gets the resource list dialog enter full name text color.
        /// </summary>
        /// <value>The resource list dialog enter full name text color.</value>
        public string ResourceListDialogEnterFullNameTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the resource list dialog cancel button text color.
        /// </summary>
        /// <value>The resource list dialog cancel button text color.</value>
        public string ResourceListDialogCancelButtonTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the resource list dialog assign button text color.
        /// </summary>
        /// <value>The resource list dialog assign button text color.</value>
        public string ResourceListDialogAssignButtonTextColor => CurrentTheme.Button1;
        #endregion Resource List

        #region Search Page

        /// <summary>
        /// Gets the search entry text color.
        /// </summary>
        /// <value>The search entry text color.</value>
        public string SearchEntryTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the search navigation page background color.
        /// </summary>
        /// <value>The search navigation page background color.</value>
        public string SearchNavigationPageBackgroundColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the search entry placeolder text color.
        /// </summary>
        /// <value>The search entry placeolder text color.</value>
        public string SearchEntryPlaceolderTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the search cancel button color.
        /// </summary>
        /// <value>The search cancel button color.</value>
        public string SearchCancelButtonColor => CurrentTheme.Background4;

        /// <summary>
        /// Gets the search bar background color.
        /// </summary>
        /// <value>The search bar background color.</value>
        public string SearchBarBackgroundColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the search button toolbar background color.
        /// </summary>
        /// <value>The search button toolbar background color.</value>
        public string SearchButtonsBackgroundColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the search buttons text color.
        /// </summary>
        /// <value>The search buttons text color.</value>
        public string SearchButtonsTextColor => CurrentTheme.Text8;

        /// <summary>
        /// Gets the search buttons disabled text color.
        /// </summary>
        /// <value>The search buttons disabled text color.</value>
        public string SearchButtonsDisabledTextColor => CurrentTheme.Text7;

        /// <summary>
        /// Gets the color of the search selected button border color.
        /// </summary>
        /// <value>The color of the search selected button border color.</value>
        public string SearchSelectedButtonBorderColor => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the search empty screen background color.
        /// </summary>
        /// <value>The search empty screen background color.</value>
        public string SearchEmptyScreenBackgroundColor => CurrentTheme.Background4;

        /// <summary>
        /// Gets the search empty screen detail text color.
        /// </summary>
        /// <value>The search empty screen detail text color.</value>
        public string SearchEmptyScreenDetailTextColor => CurrentTheme.Text3;
        #endregion Search Page

        #region TripReplay Page

        /// <summary>
        /// Gets the trip replay start date text color.
        /// </summary>
        /// <value>The trip replay start date text color.</value>
        public string TripReplayStartDateTextColor => CurrentTheme.Text8;

        /// <summary>
        /// Gets the trip replay end date text color.
        /// </summary>
        /// <value>The trip replay end date text color.</value>
        public string TripReplayEndDateTextColor => CurrentTheme.Text8;

        /// <summary>
        /// Gets the trip replay page background color.
        /// </summary>
        /// <value>The trip replay page background color.</value>
        public string TripReplayPageBackgroundColor => CurrentTheme.Background4;

        /// <summary>
        /// Gets the trip list top menu background color.
        /// </summary>
        /// <value>The trip list top menu background color.</value>
        public string TripListTopMenuBackgroundColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the trip replay separator color.
        /// </summary>
        /// <value>The trip replay separator color.</value>
        public string TripReplaySeparatorColor => CurrentTheme.Background3;

        /// <summary>
        /// Gets the trip replay footer text color.
        /// </summary>
        /// <value>The trip replay footer text color.</value>
        public string TripReplayFooterTextColor => CurrentTheme.Text7;

        /// <summary>
        /// Gets the trip list footer background color.
        /// </summary>
        /// <value>The trip list footer background color.</value>
        public string TripListFooterBackgroundColor => CurrentTheme.Background5;

        #endregion TripReplay Page

        #region Trip record page

        /// <summary>
        /// Gets the color of the arrow to right icon.
        /// </summary>
        /// <value>The color of the arrow to right icon.</value>
        public string ArrowToRightIconColor => CurrentTheme.Icon2;

        /// <summary>
        /// Gets the color of the drop down image icon.
        /// </summary>
        /// <value>The color of the drop down image icon.</value>
        public string DropDownImageIconColor => CurrentTheme.Icon2;

        /// <summary>
        /// Gets the color of the calendar image icon.
        /// </summary>
        /// <value>The color of the calendar image icon.</value>
        public string CalendarImageIconColor => CurrentTheme.Icon2;

        /// <summary>
        /// Gets the color of the crash sign icon.
        /// </summary>
        /// <value>The color of the crash sign icon.</value>
        public string CrashSignIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the speeding sign icon.
        /// </summary>
        /// <value>The color of the speeding sign icon.</value>
        public string SpeedingSignIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the braking sign icon.
        /// </summary>
        /// <value>The color of the braking sign icon.</value>
        public string BrakingSignIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the cornering sign icon.
        /// </summary>
        /// <value>The color of the cornering sign icon.</value>
        public string CorneringSignIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the racing sign icon.
        /// </summary>
        /// <value>The color of the racing sign icon.</value>
        public string RacingSignIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the acceleration sign icon.
        /// </summary>
        /// <value>The color of the acceleration sign icon.</value>
        public string AccelerationSignIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the trip total info icon.
        /// </summary>
        /// <value>The color of the trip total info icon.</value>
        public string TripTotalInfoIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the trip list total information body text color.
        /// </summary>
        /// <value>The color of the trip list total information body text.</value>
        public string TripListTotalInfoBodyTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the color of the distance icon.
        /// </summary>
        /// <value>The color of the distance icon.</value>
        public string DistanceIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the duration icon.
        /// </summary>
        /// <value>The color of the duration icon.</value>
        public string DurationIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the trip icon.
        /// </summary>
        /// <value>The color of the trip icon.</value>
        public string TripIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the fuel icon.
        /// </summary>
        /// <value>The color of the fuel icon.</value>
        public string FuelIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the idling icon.
        /// </summary>
        /// <value>The color of the idling icon.</value>
        public string IdlingIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the trips list icon.
        /// </summary>
        /// <value>The color of the trips list icon.</value>
        public string TripsListIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the trip list item background.
        /// </summary>
        /// <value>The trip list item background.</value>
        public string TripListItemBackground => CurrentTheme.Background3;

        /// <summary>
        /// Gets the trip list item detail text.
        /// </summary>
        /// <value>The trip list item detail text.</value>
        public string TripListItemDetailText => CurrentTheme.Text3;

        /// <summary>
        /// Gets the color of the business trip icon.
        /// </summary>
        /// <value>The color of the business trip icon.</value>
        public string BusinessTripIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the private trip icon.
        /// </summary>
        /// <value>The color of the private trip icon.</value>
        public string PrivateTripIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the trip grey icon.
        /// </summary>
        /// <value>The color of the trip grey icon.</value>
        public string TripGreyIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the trip list black icon.
        /// </summary>
        /// <value>The color of the trip list black icon.</value>
        public string TripListBlackIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the oval image icon.
        /// </summary>
        /// <value>The color of the oval image icon.</value>
        public string OvalImageIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the oval filled image icon.
        /// </summary>
        /// <value>The color of the oval filled image icon.</value>
        public string OvalFilledImageIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the dark gray drop down image icon.
        /// </summary>
        /// <value>The color of the dark gray drop down image icon.</value>
        public string DarkGrayDropDownImageIconColor => CurrentTheme.Icon5;

        /// <summary>
        /// Gets the color of the dark gray drop up image icon.
        /// </summary>
        /// <value>The color of the dark gray drop up image icon.</value>
        public string DarkGrayDropUpImageIconColor => CurrentTheme.Icon5;
        #endregion Trip record page

        #region TripReplay Popups

        /// <summary>
        /// Gets the color of the trip replay tooltip trip date time text.
        /// </summary>
        /// <value>The color of the trip replay tooltip trip date time text.</value>
        public string TripReplayTooltipTripDateTimeTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the color of the trip replay tooltip trip location text.
        /// </summary>
        /// <value>The color of the trip replay tooltip trip location text.</value>
        public string TripReplayTooltipTripLocationTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the color of the trip replay tooltip trip speed value text.
        /// </summary>
        /// <value>The color of the trip replay tooltip trip speed value text.</value>
        public string TripReplayTooltipTripSpeedValueTextColor => CurrentTheme.Text6;

        /// <summary>
        /// Gets the color of the trip replay tooltip trip speed unit text.
        /// </summary>
        /// <value>The color of the trip replay tooltip trip speed unit text.</value>
        public string TripReplayTooltipTripSpeedUnitTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the color of the trip replay play speed text.
        /// </summary>
        /// <value>The color of the trip replay play speed text.</value>
        public string TripReplayPlaySpeedTextColor => CurrentTheme.Button5;

        #endregion TripReplay Popups

        #region TripReplay Screen and Controls

        /// <summary>
        /// Gets the color of the trip replay slider background.
        /// </summary>
        /// <value>The color of the trip replay slider background.</value>
        public string TripReplaySliderBackgroundColor => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the color of the trip replay play button background.
        /// </summary>
        /// <value>The color of the trip replay play button background.</value>
        public string TripReplayPlayButtonBackgroundColor => CurrentTheme.Button1;

        /// <summary>
        /// Gets the color of the trip replay next button background.
        /// </summary>
        /// <value>The color of the trip replay next button background.</value>
        public string TripReplayNextButtonBackgroundColor => CurrentTheme.Button1;

        /// <summary>
        /// Gets the color of the trip replay previous button background.
        /// </summary>
        /// <value>The color of the trip replay previous button background.</value>
        public string TripReplayPrevButtonBackgroundColor => CurrentTheme.Button1;
        /// <summary>
        /// Gets the color of the trip replay next disabled button background.
        /// </summary>
        /// <value>The color of the trip replay next disabled button background.</value>
        public string TripReplayNextDisabledButtonBackgroundColor => CurrentTheme.Button4;

        /// <summary>
        /// Gets the color of the trip replay previous disabled button background.
        /// </summary>
        /// <value>The color of the trip replay previous disabled button background.</value>
        public string TripReplayPrevDisabledButtonBackgroundColor => CurrentTheme.Button4;

        /// <summary>
        /// Gets the color of the trip replay back to home button background.
        /// </summary>
        /// <value>The color of the trip replay back to home button background.</value>
        public string TripReplayBackToHomeButtonBackgroundColor => CurrentTheme.Button5;

        #endregion TripReplay Screen and Controls

        #region Settings

        /// <summary>
        /// Gets the settings background.
        /// </summary>
        /// <value>The settings background.</value>
        public string SettingsBackground => CurrentTheme.Background5;

        /// <summary>
        /// Gets the settings colored table view header color.
        /// </summary>
        /// <value>The settings colored table view header color.</value>
        public string SettingsColoredTableViewHeaderColor => CurrentTheme.Text6;

        /// <summary>
        /// Gets the settings switch control on.
        /// </summary>
        /// <value>The settings switch control on.</value>
        public string SettingsSwitchControlOn => CurrentTheme.Button1;

        /// <summary>
        /// Gets the settings labels text color.
        /// </summary>
        /// <value>The settings labels text color.</value>
        public string SettingsLabelsTextColor => CurrentTheme.Text3;
        #endregion Settings

        #region RapidAdd

        /// <summary>
        /// Gets the continue button text color.
        /// </summary>
        /// <value>The continue button text color.</value>
        public string ContinueButtonText => CurrentTheme.Text4;

        /// <summary>
        /// Gets the add new device button text color.
        /// </summary>
        /// <value>The add new device button text color.</value>
        public string AddNewDeviceButtonText => CurrentTheme.Text4;
        #endregion RapidAdd

        #region AboutPage

        /// <summary>
        /// Gets the about screen background.
        /// </summary>
        /// <value>The about screen background.</value>
        public string AboutScreenBackground => CurrentTheme.Background4;

        /// <summary>
        /// Gets the about terms text color.
        /// </summary>
        /// <value>The about terms text color.</value>
        public string AboutTermsTextColor => CurrentTheme.Text6;

        #endregion AboutPage

        #region SensorPanel

        /// <summary>
        /// Gets the sensor main heading background color.
        /// </summary>
        /// <value>The sensor main heading background color.</value>
        public string SensorMainHeadingBackgroundColor => CurrentTheme.Background5;

        /// <summary>
        /// Gets the sensor top navigation icon color.
        /// </summary>
        /// <value>The sensor top navigation icon color.</value>
        public string SensorTopNavigationIconColor => CurrentTheme.Background4;

        /// <summary>
        /// Gets the sensor main heading text color.
        /// </summary>
        /// <value>The sensor main heading text color.</value>
        public string SensorMainHeadingTextColor => CurrentTheme.Text3;

        /// <summary>
        /// Gets the sensors icon tint.
        /// </summary>
        /// <value>The sensors icon tint.</value>
        public string SensorsIconTint => CurrentTheme.Icon4;

        /// <summary>
        /// Gets the sensor label text.
        /// </summary>
        /// <value>The sensor label text.</value>
        public string SensorLabelText => CurrentTheme.Text7;

        /// <summary>
        /// Gets the sensor value text.
        /// </summary>
        /// <value>The sensor value text.</value>
        public string SensorValueText => CurrentTheme.Text7;

        #endregion SensorPanel

        #region image resources

        /// <summary>
        /// Gets the logo file name.
        /// </summary>
        /// <value>The logo file name.</value>
        public string LogoFileName => CurrentTheme.LogoIcon;

        /// <summary>
        /// Gets the menu slider logo file name.
        /// </summary>
        /// <value>The menu slider logo file name.</value>
        public string MenuSliderIconFileName => CurrentTheme.MenuSliderIcon;

        /// <summary>
        /// Gets the search icon file name.
        /// </summary>
        /// <value>The search icon file name.</value>
        public string SearchIconFileName => "ic_search";

        /// <summary>
        /// Gets the more icon file name.
        /// </summary>
        /// <value>The more icon file name.</value>
        public string MoreIconFileName => "ic_more";

        /// <summary>
        /// Gets the hamburger icon file name.
        /// </summary>
        /// <value>The hamburger icon file name.</value>
        public string HamburgerIconFileName => "ic_menu";

        /// <summary>
        /// Gets the check icon file name.
        /// </summary>
        /// <value>The check icon file name.</value>
        public string CheckIconFileName => "ic_roundcheckbox_checked";

        /// <summary>
        /// Gets the uncheck icon file name.
        /// </summary>
        /// <value>The uncheck icon file name.</value>
        public string UncheckIconFileName => "ic_roundcheckbox_unchecked";

        /// <summary>
        /// Gets the back button file name.
        /// </summary>
        /// <value>The back button file name.</value>
        public string BackButtonFileName => "ic_back";

        /// <summary>
        /// Gets the location pin file name.
        /// </summary>
        /// <value>The location pin file name.</value>
        public string LocationPinFileName => "ic_location_blue";

        /// <summary>
        /// Gets the add poi icon file name.
        /// </summary>
        /// <value>The add poi icon file name.</value>
        public string AddPoiIconFileName => "ic_add_location_white";

        /// <summary>
        /// Asset POI email.
        /// </summary>
        public string AssetPOIEmailFileName => "ic_email_blue";

        /// <summary>
        /// Asset POI text.
        /// </summary>
        public string AssetPOITextFileName => "ic_sms_blue";

        /// <summary>
        /// Asset Poi phone.
        /// </summary>
        public string AssetPOIPhoneFileName => "ic_phone_blue";

        /// <summary>
        /// Gets the map type clear file name.
        /// </summary>
        /// <value>The map type clear file name.</value>
        public string MapTypeClearFileName => "ic_clear_dark";

        /// <summary>
        /// Gets the swipe indicator file name.
        /// </summary>
        public string SwipeIndicatorFileName => "expand";

        /// <summary>
        /// Gets the arrow to right icon file name.
        /// </summary>
        /// <value>The arrow to right icon file name.</value>
        public string ArrowToRightIconFileName => "ic_arrow_forward_white";

        /// <summary>
        /// Gets the distance file name.
        /// </summary>
        /// <value>The distance file name.</value>
        public string DistanceFileName => "ic_distance";

        /// <summary>
        /// Gets the duration file name.
        /// </summary>
        /// <value>The duration file name.</value>
        public string DurationFileName => "ic_duration";

        /// <summary>
        /// Gets the fuel file name.
        /// </summary>
        /// <value>The fuel file name.</value>
        public string FuelFileName => "ic_fuel";

        /// <summary>
        /// Gets the idling file name.
        /// </summary>
        /// <value>The idling file name.</value>
        public string IdlingFileName => "ic_idling";

        /// <summary>
        /// Gets the drop down image file name.
        /// </summary>
        /// <value>The drop down image file name.</value>
        public string DropDownImageFileName => "ic_main_menu_dropdown_white";

        /// <summary>
        /// Gets the calendar image file name.
        /// </summary>
        /// <value>The calendar image file name.</value>
        public string CalendarImageFileName => "ic_calendar";

        /// <summary>
        /// Gets the crash sign file name.
        /// </summary>
        /// <value>The crash sign file name.</value>
        public string CrashSignFileName => "ic_crash_black";

        /// <summary>
        /// Gets the speeding sign file name.
        /// </summary>
        /// <value>The speeding sign file name.</value>
        public string SpeedingSignFileName => "ic_speeding_black";

        /// <summary>
        /// Gets the braking sign file name.
        /// </summary>
        /// <value>The braking sign file name.</value>
        public string BrakingSignFileName => "ic_harsh_braking_black";

        /// <summary>
        /// Gets the cornering sign file name.
        /// </summary>
        /// <value>The cornering sign file name.</value>
        public string CorneringSignFileName => "ic_harsh_cornering_black";

        /// <summary>
        /// Gets the racing sign file name.
        /// </summary>
        /// <value>The racing sign file name.</value>
        public string RacingSignFileName => "ic_racing_black";

        /// <summary>
        /// Gets the acceleration sign file name.
        /// </summary>
        /// <value>The acceleration sign file name.</value>
        public string AccelerationSignFileName => "ic_rapid_acceleration_black";

        /// <summary>
        /// Gets the alert sign file name.
        /// </summary>
        /// <value>The alert sign file name.</value>
        public string AlertSignFileName => "ic_asset_status_panic";

        /// <summary>
        /// Gets the name of the trip grey icon.
        /// </summary>
        /// <value>The name of the trip grey icon.</value>
        public string TripGreyIconName => "ic_trip_grey";

        /// <summary>
        /// Gets the name of the trip list black icon.
        /// </summary>
        /// <value>The name of the trip list black icon.</value>
        public string TripListBlackIconName => "ic_trips_list_black";

        /// <summary>
        /// Gets the name of the trip total info icon.
        /// </summary>
        /// <value>The name of the trip total info icon.</value>
        public string TripTotalInfoIconName => "ic_trip_total_info_black";

        /// <summary>
        /// Gets the oval image file name.
        /// </summary>
        /// <value>The oval image file name.</value>
        public string OvalImageFileName => "ic_oval";

        /// <summary>
        /// Gets the oval filled image file name.
        /// </summary>
        /// <value>The oval filled image file name.</value>
        public string OvalFilledImageFileName => "ic_ovalfilled";

        /// <summary>
        /// Gets the name of the dark gray drop down image file.
        /// </summary>
        /// <value>The name of the dark gray drop down image file.</value>
        public string DarkGrayDropDownImageFileName => "ic_mainmenu_dropdown_dark_gray";

        /// <summary>
        /// Gets the name of the dark gray drop up image file.
        /// </summary>
        /// <value>The name of the dark gray drop up image file.</value>
        public string DarkGrayDropUpImageFileName => "ic_mainmenu_dropup_dark_gray";

        /// <summary>
        /// Gets the business trip file name.
        /// </summary>
        /// <value>The business trip file name.</value>
        public string BusinessTripFileName => "ic_business";

        /// <summary>
        /// Gets the private trip file name.
        /// </summary>
        /// <value>The private trip file name.</value>
        public string PrivateTripFileName => "ic_private";

        /// <summary>
        /// Gets the name of the default user profile file.
        /// </summary>
        /// <value>The name of the default user profile file.</value>
        public string DefaultUserProfileFileName => "ic_default_user_profile";

        /// <summary>
        /// Gets the name of the menu tracking file.
        /// </summary>
        /// <value>The name of the menu tracking file.</value>
        public string TrackingFileName => "ic_tracking";

        /// <summary>
        /// Gets the name of the menu dashboard file.
        /// </summary>
        /// <value>The name of the menu dashboard file.</value>
        public string DashboardFileName => "ic_dashboard";

        /// <summary>
        /// Gets the name of the menu settings file.
        /// </summary>
        /// <value>The name of the menu settings file.</value>
        public string SettingsFileName => "ic_settings";

        /// <summary>
        /// Gets the name of the menu help file.
        /// </summary>
        /// <value>The name of the menu help file.</value>
        public string HelpFileName => "ic_help";

        /// <summary>
        /// Gets the map type overflow file name.
        /// </summary>
        /// <value>The map type overflow file name.</value>
        public string MapTypeOverflowFileName => "ic_overflow_map";

        /// <summary>
        /// Gets the name of the earth image file.
        /// </summary>
        /// <value>The name of the earth image file.</value>
        public string EarthImageFileName => "ic_earth";

        /// <summary>
        /// Gets the name of the road image file.
        /// </summary>
        /// <value>The name of the road image file.</value>
        public string RoadImageFileName => "ic_road";

        /// <summary>
        /// Gets the name of the PrivacyPolicy file.
        /// </summary>
        /// <value>The name of the privacy policy image file.</value>
        public string PrivacyPolicyFileName => "ic_data_privacy";

        #endregion image resources

        #region Icons Colors

        /// <summary>
        /// Gets the action icon tint.
        /// </summary>
        /// <value>The action icon tint.</value>
        public string ActionIconTint => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the trip replay icon tint.
        /// </summary>
        /// <value>The trip replay icon tint.</value>
        public string TripReplayIconTint => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the add poi icon tint.
        /// </summary>
        /// <value>The add poi icon tint.</value>
        public string AddPoiIconTint => CurrentTheme.Icon2;

        /// <summary>
        /// Gets the back icon tint.
        /// </summary>
        /// <value>The back icon tint.</value>
        public string BackIconTint => CurrentTheme.Icon2;

        /// <summary>
        /// Gets the sensor icon tint.
        /// </summary>
        /// <value>The sensor icon tint.</value>
        public string SensorIconTint => CurrentTheme.Icon2;

        /// <summary>
        /// Gets the location pin tint.
        /// </summary>
        /// <value>The location pin tint.</value>
        public string LocationPinTint => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the color of the email asset POI.
        /// </summary>
        /// <value>The color of the email asset POI.</value>
        public string AssetPOIEmail => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the color of the text asset POI.
        /// </summary>
        /// <value>The color of the text asset POI.</value>
        public string AssetPOIText => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the color of the phone asset POI.
        /// </summary>
        /// <value>The color of the phone asset POI.</value>
        public string AssetPOIPhone => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the expand collapse icon tint.
        /// </summary>
        public string ExpandCollapseIconTint => CurrentTheme.Icon1;

        /// <summary>
        /// Gets the expand/collapse icon tint when its disabled.
        /// </summary>
        public string ExpandCollapseIconDisabledTint => CurrentTheme.Text7;

        #endregion Icons Colors
    }
}
