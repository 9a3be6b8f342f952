/*
 * Defines a plain, writable holder of strings behind ISellaNiaStrings. LocalizationModule
 * registers it with AsImplementedInterfaces and SingleInstance, so every consumer resolving that
 * interface gets the same object and reads or writes its properties directly. The class has no
 * constructor, methods or resource lookups of its own, and it never calls the
 * ISellaNiaLocalization service that is registered alongside it.
 */
using SellaNia.Localization;
namespace SellaNia.Localization.Impl
{
    /// <summary>
    /// Holds one string per screen label and message, each an automatic property with no backing
    /// logic. A new instance starts with every property null, and nothing in this class fills them,
    /// so any text must be assigned by other code before a view reads it. The module below
    /// registers it as a single shared instance, so one assignment is seen by every consumer and a
    /// change made on one screen shows on all others. Property names double as the lookup keys when
    /// values are matched by name to resource entries, so renaming a property here changes which
    /// entry it would receive and must be matched in the resource file and in ISellaNiaStrings.
    /// Pairs such as Cancel and CancelCap, Done and DoneCap, or Locations and LocationsCap are
    /// separate entries, so each needs its own translation.
    /// </summary>
    public class SellaNiaStrings : ISellaNiaStrings
	{
		/// <summary>
		/// Each property is a public auto-implemented string with both accessors, so any holder of
		/// the class or the interface can overwrite a value at any time. Because the instance is
		/// shared, a write is seen by all readers, and the accessors carry no locking.
		/// </summary>
		public string About {get; set;}
		public string AboutClientId { get; set; }
		public string AboutParagraph {get; set;}
		public string Account {get; set;}
		/// <summary>
		/// Some names end in Msg and others in Message, as in AccountDiscardMsg and
		/// MaxDeviceReachedMessage. The suffix means nothing to the code, so every reference must
		/// use the name exactly as declared.
		/// </summary>
		public string AccountDiscardMsg {get; set;}
		public string AddCap {get; set;}
		public string AddDevice {get; set;}
		public string AddDeviceDiscardMsg {get; set;}
		public string AddNewPoiButton { get; set; }
		public string AddNewPoiInfo { get; set; }
		public string AddPoiErrorMsg {get; set;}
		public string Address {get; set;}
		public string AddYourDevice {get; set;}
		public string And {get; set;}
		/// <summary>
		/// Like every other property, ApplicationName starts null. A view that reads it before text
		/// is assigned gets null, not an empty string and not the property name.
		/// </summary>
		public string ApplicationName {get; set;}
		public string AssetDetails {get; set;}
		public string AssetResourceOnTrip {get; set;}
		public string AssetResourceOnTripDialogTitle {get; set;}
		public string Assets {get; set;}
		public string AssetsCap {get; set;}
		public string AssetSensors { get; set; }
		public string AssetStatus { get; set; }
		public string AssetType {get; set;}
		public string Assign { get; set; }
		/// <summary>
		/// Progress words such as Assigning, Creating, Deleting and Loading are independent values.
		/// Assigning one leaves the others null.
		/// </summary>
		public string Assigning {get; set;}
		public string AssignNewResource {get; set;}
		public string AssignResource {get; set;}
		public string AssignResourcePermissionMissing {get; set;}
		public string BackCap {get; set;}
		public string Barcode { get; set; }
		public string BatteryLevel {get; set;}
		public string BreadcrumbTrail { get; set; }
		public string BreadcrumbTrailButton {get; set;}
		public string BusinessTrip { get; set; }
		public string BusinessYourName { get; set; }
		public string Cancel {get; set;}
		public string CancelCap {get; set;}
		/// <summary>
		/// Acronym-style names such as CCS, PTO and RPM are ordinary string properties like the
		/// rest, and nothing in the class treats them differently.
		/// </summary>
		public string CCS {get; set;}
		public string ChangePassword {get; set;}
		public string City {get; set;}
		public string Cluster {get; set;}
		public string ClusterDetails {get; set;}
		public string ConnectingDevice { get; set; }
		public string ConnectingDeviceLong {get; set;}
		public string ConnectVehicleStep { get; set; }
		public string Contact {get; set;}
		public string ContactName {get; set;}
		public string ContactNoResource {get; set;}
		public string ContactResource {get; set;}
		public string Continue {get; set;}
		public string ContinueCap {get; set;}
		public string Coordinates { get; set; }
		public string Cornering { get; set; }
		public string Country { get; set; }
		public string Crash { get; set; }
		public string CrashDetected { get; set; }
		public string Creating {get; set;}
		public string CurrentLocation {get; set;}
		public string DashboardTitle {get; set;}
		public string Deleting{get; set;}
		/// <summary>
		/// DeviceAlreadyExistMsg and DeviceAlreadyExists are distinct properties, so setting one
		/// leaves the other null, and a caller reading the unset one gets null.
		/// </summary>
		public string DeviceAlreadyExistMsg { get; set; }
		public string DeviceAlreadyExists { get; set; }
		public string DeviceIsConnected {get; set;}
		public string DeviceIsConnectedLong { get; set;}
		public string DevicesLimitMsg {get; set;}
		public string DevicesTitle {get; set;}
		public string Direction {get; set;}
		public string DistanceTitle { get; set; }
		public string Done {get; set;}
		public string DoneCap {get; set;}
		public string DurationTitle {get; set;}
		public string Earth {get; set;}
		public string ECMSpeed {get; set;}
		public string EjectSimStep {get; set;}
		public string Email {get; set;}
		public string EmailCap {get; set;}
		public string EnterFullName {get; set;}
		public string ErrorAddingDevice {get; set;}
		public string ErrorAddingDeviceOnAccountCreation {get; set;}
		public string ErrorAssigningResourceMsg { get; set; }
		public string ErrorCreatingAccount {get; set;}
		public string ErrorLoadingData {get; set;}
		public string ErrorLoadingTrip {get; set;}
		public string FuelEconomyMetricUnit {get;set;}
		public string FuelLevel {get; set;}
		public string FuelTitle {get; set;}
		public string General {get; set;}
		public string GPSOdometer {get; set;}
		public string HarshBreaking {get; set;}
		public string Help {get; set;}
		/// <summary>
		/// HourShort and HoursShort are separate values. The class chooses neither the singular nor
		/// the plural form, so code that formats a duration must decide which one to read.
		/// </summary>
		public string HourShort {get; set;}
		public string HoursShort {get; set;}
		public string Idling {get; set;}
		public string IdlingSince {get; set;}
		public string Ignition {get; set;}
		public string InitialSyncFail {get; set;}
		public string InsertMandatoryInfo {get; set;}
		public string InstallationTutorial {get; set;}
		public string InternalServerError {get; set;}
		public string InvalidAddress {get; set;}
		public string InvalidDevice {get; set;}
		public string KilometerPerHour {get; set;}
		public string LastMonth {get; set;}
		/// <summary>
		/// Km sits between LastMonth and LastUpdate rather than in alphabetical order. Declaration
		/// order has no effect on behavior or on how the interface is satisfied.
		/// </summary>
		public string Km {get; set;}
		/// <summary>
		/// LastUpdate and LastUpdated are two separate entries. Filling only one of them still
		/// leaves the other null.
		/// </summary>
		public string LastUpdate {get; set;}
		public string LastUpdated {get; set;}
		public string LastWeek {get; set;}
		public string Loading {get; set;}
		public string LoadingData {get; set;}
		public string Location {get; set;}
		public string Locations { get; set; }
		public string LocationsCap {get; set;}
		public string LoggedIn {get; set;}
		public string LoggedOut {get; set;}
		public string LogoutConfirmation {get; set;}
		public string MapType {get; set;}
		public string MaxDeviceReachedMessage {get; set;}
		public string MaxDeviceReachedTitle {get; set;}
		public string Menu {get;set;}
		public string Mi {get; set;}
		public string Mileage {get; set;}
		public string MilePerHour {get; set;}
		public string Min {get; set;}
		public string Moving {get; set;}
		public string Mpg {get; set;}
		public string MyFleetTitle {get; set;}
		/// <summary>
		/// NA and NotAvailable are independent properties with no link between them, so both need a
		/// value if both are read.
		/// </summary>
		public string NA {get; set;}
		public string NextCap {get; set;}
		public string No {get; set;}
		public string NoContactInfo { get; set; }
		public string NoContactMethod {get; set;}
		public string NoContactName { get; set; }
		public string NoDataMsg {get; set;}
		public string NoLocationFound { get; set; }
		public string None {get; set;}
		public string NoNetworkAvailable {get; set;}
		public string NoResourceAssigned { get; set; }
		public string NoResourcesMsg {get; set;}
		public string NoSensorMessage { get; set; }
		public string NoSnapshotsMessage {get; set;}
		public string NotAvailable { get; set; }
		public string NoTripsInstructions {get; set;}
		public string NoTripsMessage {get; set;}
		/// <summary>
		/// These three carry the names of iOS Info.plist usage-description keys, but here they are
		/// plain properties. The class writes them nowhere else, so setting them has no effect
		/// outside code that reads them.
		/// </summary>
		public string NSCameraUsageDescription {get; set;}
		public string NSLocationWhenInUseUsageDescription {get; set;}
		public string NSPhotoLibraryUsageDescription {get; set;}
		public string Odometer {get; set;}
		public string Off {get; set;}
		public string OffBreak {get; set;}
		public string Offline {get; set;}
		public string Ok {get; set;}
		public string On {get; set;}
		public string OnBreak {get; set;}
		public string Online {get; set;}
		public string OperatingHours { get; set; }
		public string OverflowMenuAssetDescription {get; set;}
		public string OverflowMenuDesplayNameText {get; set;}
		public string OverflowMenuResourceName {get; set;}
        public string Panic { get; set; }
		public string Parked {get; set;}
		public string PatchMaps { get; set; }
		public string Phone {get; set;}
		public string PhoneNumber {get; set;}
		public string PleaseEnterTheFullName { get; set; }
		public string PoiDescriptionErrorMsg {get; set;}
		public string PoiDetails {get; set;}
		public string PoiDiscardMsg {get; set;}
		public string PoiLimitMsg {get; set;}
		public string PoiLimitTitle {get; set;}
		public string PoiPageTitle {get; set;}
		/// <summary>
		/// POIs, PoisCap, POIType and PoiTitle mix casings. C# names are case-sensitive, so each
		/// one must be referenced exactly as declared.
		/// </summary>
		public string POIs {get; set;}
		public string PoisCap { get; set; }
		public string PoiTitle {get; set;}
		public string PoiTitleDescription { get; set; }
		public string POIType {get; set;}
		public string PostalZipCode {get; set;}
		public string PrivacyPolicy {get; set;}
		public string PrivateMode { get; set; }
		public string PrivateTrip {get; set;}
		public string ProvinceState {get; set;}
		public string PTO {get;set;}
		public string Racing {get; set;}
		public string RapidAcceleration {get; set;}
		public string ReasonCode {get; set;}
		public string RecenterPin {get; set;}
		/// <summary>
		/// The setter is declared before the getter. Accessor order changes nothing in C#, so this
		/// property behaves exactly like the others.
		/// </summary>
		public string Redirecting {set;get;}
		public string RedirectPageErrorMsg {get; set;}
		public string RemoveDeviceErrorMsg {get; set;}
		public string RemoveDeviceMsg {get; set;}
		public string RemoveDeviceTitle {get; set;}
		public string RepeatTutorial {get; set;}
		public string ResourceAlreadyExists { get; set; }
		public string ResourcesPageTitle {get; set;}
		public string Road {get; set;}
		public string RoadMap {get; set;}
		public string RPM { get; set; }
		public string Satellite {get; set;}
		public string SatelliteView {get; set;}
		public string ScanInputBarcode { get; set; }
		public string ScreenRefreshRateTitle {get; set;}
		public string Search { get; set; }
		public string SearchForResource {get; set;}
		public string Seconds {get; set;}
		public string Security { get; set; }
		public string Settings {get; set;}
		public string ShowLabels { get; set; }
		public string ShowPoi {get; set;}
		public string SignIn {get;set;}
		public string SignOut {get; set;}
		public string SimSlotStep {get; set;}
		/// <summary>
		/// SkipCap, NextCap and BackCap follow the same Cap pattern as the other pairs. Only some
		/// of them have a non-Cap partner here.
		/// </summary>
		public string SkipCap { get; set; }
		public string SmsText { get; set; }
		public string Speed {get; set;}
		public string Speeding {get; set;}
		public string StartProvidingInfo { get; set; }
		public string Status {get; set;}
		public string StatusInfo {get; set;}
		public string Stopped {get; set;}
		public string StreetNumberName {get; set;}
		public string StreetView {get; set;}
		public string SyncFailTitle {get; set;}
		public string TempEmailSent {get; set;}
		/// <summary>
		/// The underscore is part of each Terms_ property name. Any code that refers to these
		/// members by name must include it.
		/// </summary>
		public string Terms_Eula { get; set; }
		public string Terms_GoogleMapsEula {get; set;}
		public string Terms_GoogleMapsTaltarioEula {get; set;}
		public string Terms_HereEula { get; set; }
		public string Terms_BrirenixEula { get; set; }
		public string TermsAndPrivacyPolicyTitle { get; set; }
		public string Today {get; set;}
		public string TotalDistanceTitle { get; set; }
		public string TotalDurationTitle {get; set;}
		public string TotalFuelTitle {get; set;}
		public string TotalIdling {get; set;}
		public string TotalInfo {get; set;}
		public string TotalNumber {get; set;}
		public string TotalTripsTitle {get; set;}
		public string Tracking {get;set;}
		public string TripListButton {get; set;}
		public string TripReplayButton {get; set;}
		/// <summary>
		/// UnAssign and UnAssignResErrorMsg use a capital A. References from the interface or from
		/// callers must match that casing, or the member is not found.
		/// </summary>
		public string UnAssign {get; set;}
		public string UnAssignResErrorMsg { get; set; }
		public string Unit {get; set;}
		public string UpdatedAt {get; set;}
		public string UpdatedBy {get; set;}
		public string UpdateOperationFailed {get; set;}
		/// <summary>
		/// UseMetric is a string like every other member, not a bool. It stores no flag or unit
		/// preference, only whatever text is assigned.
		/// </summary>
		public string UseMetric {get;set;}
		public string UserAlreadyExists { get; set; }
		public string UsersResourcesLimitMsg { get; set; }
		public string UsersResourcesLimitTitle { get; set; }
        /// <summary>
        /// Yes and No are separate from Ok and Cancel. A dialog that reads one pair gets null for
        /// it if only the other pair was assigned.
        /// </summary>
        public string Yes {get; set;}
		public string Yesterday {get;set;}
		/// <summary>
		/// A property added to this class starts null like the rest. If ISellaNiaStrings is meant
		/// to expose it, the property must also be added to that interface, because the
		/// registration exposes this class only through its interfaces.
		/// </summary>
		public string YouAreDone { get; set; }
	}
}
