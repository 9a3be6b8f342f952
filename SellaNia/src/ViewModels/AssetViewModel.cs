using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using SellaNia.Data.DataObjects;
using SellaNia.Services;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.Utils.Helpers;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using SellaNia.ViewTasks;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    /// <summary>
    /// Asset ViewModel for AssetInfoView
    /// </summary>
    public class AssetViewModel : CoreViewModel
    {
        /// <summary>
        /// Core services reference
        /// </summary>
        private readonly ICoreServices _services;

        /// <summary>
        /// AppSettings
        /// </summary>
        private readonly IAppSettings _appSettings;

        /// <summary>
        /// App dialog services
        /// </summary>
        private AppDialogServices _appDialogServices;

        /// <summary>
        /// The common service state
        /// </summary>
        private ICommonStateService _commonStateService { get; set; }
        
        /// <summary>
        /// Asset tracker helper
        /// </summary>
        private AssetTrackerHelper _assetTrackerHelper;

        /// <summary>
        /// Driver contact task
        /// </summary>
        private IDriverContactTask driverTask;

        /// <summary>
        /// Gets or sets the asset identifier.
        /// </summary>
        /// <value>
        /// The asset identifier.
        /// </value>
        public Guid AssetId { get; set; }

        /// <summary>
        /// Gets or sets the current asset detail.
        /// </summary>
        /// <value>
        /// The current asset detail.
        /// </value>
        [Reactive]
        public AssetDbo CurrentAssetDetail { get; set; }

        /// <summary>
        /// Gets or sets the current resource contact information.
        /// </summary>
        /// <value>
        /// The current resource contact information.
        /// </value>
        [Reactive]
        public ResourceContactInfo CurrentResourceContactInfo { get; set; }

        /// <summary>
        /// Gets or sets the current asset image source.
        /// </summary>
        /// <value>
        /// The current asset image source.
        /// </value>
        [Reactive]
        public ImageSource CurrentAssetImageSource { get; set; }

        /// <summary>
        /// PHONE Command
        /// </summary>
        /// <value>
        /// The phone command.
        /// </value>
        public ICommand PhoneCommand { get; set; }

        /// <summary>
        /// TEXT Command
        /// </summary>
        /// <value>
        /// The text command.
        /// </value>
        public ICommand TextCommand { get; set; }

        /// <summary>
        /// EMAIL Command
        /// </summary>
        /// <value>
        /// The email command.
        /// </value>
        public ICommand EmailCommand { get; set; }

        /// <summary>
        /// Gets or sets the expand collapse asset information command.
        /// </summary>
        /// <value>
        /// The expand collapse asset information command.
        /// </value>
        public ICommand ExpandCollapseAssetInfoCommand { get; set; }

        /// <summary>
        /// Gets or sets the expand collapse sensor information command.
        /// </summary>
        /// <value>
        /// The expand collapse sensor information command.
        /// </value>
        public ICommand ExpandCollapseSensorInfoCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is phone enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is phone enabled; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool IsPhoneEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is text enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is text enabled; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool IsTextEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is email enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is email enabled; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool IsEmailEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Asset odometer text.
        /// </summary>
        /// <value>
        /// The Odometer value.
        /// </value>
        [Reactive]
        public string AssetOdometerText { get; set; }

        /// <summary>
        /// Gets or sets the Asset gps odometer text.
        /// </summary>
        /// <value>
        /// The GPS Odometer value.
        /// </value>
        [Reactive]
        public string AssetGPSOdometerText { get; set; }

        /// <summary>
        /// Gets or sets the Asset Operation Hours text.
        /// </summary>
        /// <value>
        /// The Operation Hours value.
        /// </value>
        [Reactive]
        public string AssetOperationHoursText { get; set; }

        /// <summary>
        /// Gets or sets the Asset type text.
        /// </summary>
        /// <value>
        /// The Type value.
        /// </value>
        [Reactive]
        public string AssetTypeText { get; set; }

        /// <summary>
        /// Gets or sets the details collapse expand icon.
        /// </summary>
        /// <value>
        /// The details collapse expand icon.
        /// </value>
        [Reactive]
        public string DetailsCollapseExpandIcon { get; set; } = "ic_expand_arrow";

        /// <summary>
        /// Gets or sets the sensors collapse expand icon.
        /// </summary>
        /// <value>
        /// The sensors collapse expand icon.
        /// </value>
        [Reactive]
        public string SensorsCollapseExpandIcon { get; set; } = "ic_expand_arrow";

        /// <summary>
        /// Gets or sets a value indicating whether this instance is asset information expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is expanded asset information; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool IsExpandedAssetInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded sensor information.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is expanded sensor information; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool IsExpandedSensorInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is asset tracker type.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is asset tracker type; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool IsAssetTracker { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether show odometer for non asset tracker asset.
        /// </summary>
        /// <value>
        /// <c>true</c> if show odometer for non asset tracker asset; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool ShowOdometerForNonAssetTrackerAsset { get; set; }

        /// <summary>
        /// Gets or sets the direction text.
        /// </summary>
        /// <value>
        /// The direction text.
        /// </value>
        [Reactive]
        public string DirectionText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is parked or offline.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is parked or offline; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool IsParkedOrOffline { get; set; }

        /// <summary>
        /// Gets or sets the asset direction icon rotation.
        /// </summary>
        /// <value>
        /// The asset direction icon rotation.
        /// </value>
        [Reactive]
        public double AssetDirectionIconRotation { get; set; }

        /// <summary>
        /// Gets or sets the sensors.
        /// </summary>
        /// <value>
        /// The sensors.
        /// </value>
        [Reactive]
        public ObservableCollection<SensorDbo> Sensors { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is resource assigned.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is resource assigned; otherwise, <c>false</c>.
        /// </value>
        [Reactive]
        public bool IsResourceAssigned { get; set; }

        /// <summary>
        /// Gets or sets the resource picture.
        /// </summary>
        /// <value>
        /// The resource picture.
        /// </value>
        [Reactive]
        public string ResourcePicture { get; set; }

        /// <summary>
        /// Gets or sets the color of the resource contact email text.
        /// </summary>
        /// <value>
        /// The color of the resource contact email text.
        /// </value>
        [Reactive]
        public Color ResourceContactEmailTextColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the resource contact email tint.
        /// </summary>
        /// <value>
        /// The color of the resource contact email tint.
        /// </value>
        [Reactive]
        public Color ResourceContactEmailTintColor { get; set; }

        /// <summary>
        /// Gets or sets the expand colapse icon tint color.
        /// </summary>
        /// <value>
        /// The expand colapse icon tint color.
        /// </value>
        [Reactive]
        public string ExpandColapseIconTintColor { get; set; }

        /// <summary>
        /// Gets or sets the assign resource icon.
        /// </summary>
        /// <value>
        /// The assign resource icon.
        /// </value>
        [Reactive]
        public ImageSource AssignResourceIcon { get; set; }

        /// <summary>
        /// Gets or sets the asset resource description.
        /// </summary>
        /// <value>
        /// The asset resource description.
        /// </value>
        [Reactive]
        public string AssetResourceDescription { get; set; }

        /// <summary>
        /// Gets or sets the name of the resource contact.
        /// </summary>
        /// <value>
        /// The name of the resource contact.
        /// </value>
        [Reactive]
        public string ResourceContactName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetViewModel" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="appSettings">The application settings.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="currentAssetDetail">The current asset detail.</param>
        /// <param name="resourceContactInfo">The resource contact information.</param>
        /// <param name="commonStateService">State Services, state managment service.</param>
        /// <param name="appDialogServices">The application dialog services.</param>
        public AssetViewModel(ICoreServices services, IAppSettings appSettings, Guid assetId, AssetDbo currentAssetDetail,
            ResourceContactInfo resourceContactInfo, ICommonStateService commonStateService, AppDialogServices appDialogServices)
            : base(services)
        {
            _services = services;
            _commonStateService = commonStateService;
            _appSettings = appSettings;
            _appDialogServices = appDialogServices;
            this.AssetId = assetId;
            CurrentAssetDetail = currentAssetDetail;
            CurrentResourceContactInfo = resourceContactInfo;

            driverTask = services.DriverContactTask;
            _assetTrackerHelper = new AssetTrackerHelper();

            // The contact buttons are enabled from the contact passed to the constructor. Call
            // EnableDisableContactButtons again after CurrentResourceContactInfo changes to
            // refresh them.
            EnableDisableContactButtons();

            // Commands are created before the observables so that the first subscription callback
            // never finds them null.
            SetupCommands();
            SetupObservables();
            // SetupAssetTrackerSettings reads CurrentAssetDetail.DeviceType, so currentAssetDetail
            // must not be null.
            SetupAssetTrackerSettings();
        }

        public void SetupObservables()
        {
            // Fires once right away with the value set in the constructor, then again on every
            // later change. UpdateAssetResourceDetailsAsync can assign CurrentResourceContactInfo
            // itself, which fires this subscription again. The loop stops once the cached
            // contact's ResourceID matches the server's ResourceId, or when both sides mean "no
            // resource". A change-notifying property raises nothing when null is assigned over
            // null.
            this.WhenAnyValue(x => x.CurrentResourceContactInfo)
                .Subscribe(x =>
                           {
                               // The bound properties below are set from this callback, so the
                               // work is marshalled to the UI thread. The awaited server calls
                               // then resume there as well.
                               Device.BeginInvokeOnMainThread(async () =>
                                                              {
                                                                  // This placeholder only covers the first pass,
                                                                  // before any name is known.
                                                                  // UpdateAssetResourceDetailsAsync overwrites
                                                                  // ResourceContactName on every run.
                                                                  if (ResourceContactName == null)
                                                                  {
                                                                      ResourceContactName = Strings.AssignResource;
                                                                  }

                                                                  // The icon is picked from the value delivered by the
                                                                  // subscription. It can briefly differ from the one
                                                                  // UpdateAssetResourceDetailsAsync sets if the
                                                                  // property changed in between.
                                                                  ResourcePicture = x == null ? "ic_plus_circle" : "icons_contact_24";
                                                                  await UpdateAssetResourceDetailsAsync();
                                                              });
                           });
        }

        /// <summary>
        /// Updates the asset resource details asynchronous.
        /// </summary>
        /// <returns></returns>
        public async Task UpdateAssetResourceDetailsAsync()
        {
            // The name and picture are set from the cached contact before the server is asked. The
            // screen shows something immediately, even if the lookup below returns nothing.
            ResourceContactName = CurrentResourceContactInfo == null
                                      ? Strings.AssignResource
                                      : CurrentResourceContactInfo.Description;

            ResourcePicture = CurrentResourceContactInfo == null
                                  ? "ic_plus_circle"
                                  : "icons_contact_24";

            // With no cached contact, other listeners are told that no resource is assigned before
            // the server has been checked. A later pass may announce nothing further here even if
            // the server then supplies a driver.
            if (CurrentResourceContactInfo == null)
            {
                _commonStateService.OnDidAssignNewResource(null);
            }

            // Server round trip on every contact change. When it yields null, the method stops
            // here and AssetResourceDescription keeps its previous value.
            var assetDetail = await AssetPoiService.GetAssetDetail(AssetId);
            if (assetDetail == null)
            {
                return;
            }

            // The contact is refetched only when it is missing or points at a different resource
            // than the server reports. A matching ID keeps the cached object and ends the refresh
            // loop.
            if (CurrentResourceContactInfo == null ||
                CurrentResourceContactInfo.ResourceID != assetDetail.ResourceId)
            {
                var resourceId = assetDetail.ResourceId;
                // Guid.Empty from the server means no resource is assigned. The cached contact is
                // cleared instead of being looked up.
                if (assetDetail.ResourceId == Guid.Empty)
                {
                    CurrentResourceContactInfo = null;
                }
                else
                {
                    // Assigning here re-triggers the subscription in SetupObservables, which runs
                    // this method again with the new contact.
                    CurrentResourceContactInfo = await ResourceWebRepository.GetResourceContactInfo(resourceId);
                }

                EnableDisableContactButtons();
            }

            if (CurrentResourceContactInfo == null)
            {
                // When assets are shown by their own name first, the asset description wins
                // whether or not a driver is assigned. Otherwise the fallback is the "no resource"
                // text.
                AssetResourceDescription = UserSettings.ShowAssetAsResourceNameFirst
                                               ? assetDetail.Description
                                               : Strings.NoResourceAssigned;
            }
            else
            {
                AssetResourceDescription = UserSettings.ShowAssetAsResourceNameFirst
                                               ? assetDetail.Description
                                               : CurrentResourceContactInfo.Description;
            }
        }

        /// <summary>
        /// Setups the commands.
        /// </summary>
        private void SetupCommands()
        {
            // The expand/collapse commands keep the expanded flags and their arrow icons in step.
            // Changing one without the other leaves the arrow pointing the wrong way.
            ExpandCollapseAssetInfoCommand = ReactiveCommand.Create(() =>
                                                                    {
                                                                        // Asset trackers are pinned open, so for them the
                                                                        // command never collapses the section. Only other
                                                                        // assets toggle.
                                                                        IsExpandedAssetInfo = IsAssetTracker ? true : !IsExpandedAssetInfo;

                                                                        // The odometer block is shown only for expanded
                                                                        // non-tracker assets. Trackers stay expanded but
                                                                        // never show it.
                                                                        ShowOdometerForNonAssetTrackerAsset = IsExpandedAssetInfo && !IsAssetTracker;

                                                                        // The icon follows
                                                                        // ShowOdometerForNonAssetTrackerAsset rather than
                                                                        // IsExpandedAssetInfo. A tracker therefore always
                                                                        // shows the expand arrow although its section is
                                                                        // open.
                                                                        DetailsCollapseExpandIcon = ShowOdometerForNonAssetTrackerAsset ? "ic_collapse_arrow" : "ic_expand_arrow";
                                                                    });

            ExpandCollapseSensorInfoCommand = ReactiveCommand.Create(() =>
                                                                     {
                                                                         IsExpandedSensorInfo = !IsExpandedSensorInfo;
                                                                         SensorsCollapseExpandIcon = IsExpandedSensorInfo ? "ic_collapse_arrow" : "ic_expand_arrow";
                                                                     });

            // The commands have no can-execute condition. The null check and the enabled flag are
            // repeated here so a tap on a disabled button does nothing.
            PhoneCommand = ReactiveCommand.Create(() =>
                                                  {
                                                      if (CurrentResourceContactInfo != null && IsPhoneEnabled)
                                                      {
                                                          PhoneCallDriver(driverTask, CurrentResourceContactInfo);
                                                      }
                                                  });

            TextCommand = ReactiveCommand.Create(() =>
                                                 {
                                                     if (CurrentResourceContactInfo != null && IsTextEnabled)
                                                     {
                                                         SendTextDriver(driverTask, CurrentResourceContactInfo);
                                                     }
                                                 });

            EmailCommand = ReactiveCommand.Create(() =>
                                                  {
                                                      if (CurrentResourceContactInfo != null && IsEmailEnabled)
                                                      {
                                                          SendEmailDriver(driverTask, CurrentResourceContactInfo);
                                                      }
                                                  });
        }

        /// <summary>
        /// Setups the asset tracker settings.
        /// </summary>
        private void SetupAssetTrackerSettings()
        {
            // Decided once at construction. Later changes to CurrentAssetDetail or to the feature
            // flag do not update IsAssetTracker.
            IsAssetTracker = HasAssetTrackerDeviceType(CurrentAssetDetail.DeviceType);

            // Trackers start expanded, matching the rule in ExpandCollapseAssetInfoCommand that
            // keeps them open.
            IsExpandedAssetInfo = IsAssetTracker;

            // The toggle has no effect for trackers, so its icon gets the disabled tint.
            ExpandColapseIconTintColor = IsAssetTracker ? Theme.ExpandCollapseIconDisabledTint : Theme.ExpandCollapseIconTint;
        }

        /// <summary>
        /// Enables or disables the contact buttons.
        /// </summary>
        public void EnableDisableContactButtons()
        {
            IsEmailEnabled = CanSendEmailDriver(driverTask, CurrentResourceContactInfo);
            IsPhoneEnabled = CanPhoneCallDriver(driverTask, CurrentResourceContactInfo);
            IsTextEnabled = CanSendTextDriver(driverTask, CurrentResourceContactInfo);  
        }

        /// <summary>
        /// Updates the direction.
        /// </summary>
        public void UpdateDirection()
        {
            // Parked and offline assets get the generic direction label.
            // AssetDirectionIconRotation is left at whatever it was before.
            if (CurrentAssetDetail.Status == AssetStatusEnum.Parked ||
                CurrentAssetDetail.Status == AssetStatusEnum.Offline)
            {
                DirectionText = Strings.Direction;
                IsParkedOrOffline = true;
            }
            else
            {
                DirectionText = AssetPoiHelper.GetDirectionTextByDirection(CurrentAssetDetail.Direction, this.Strings);
                // The helper can itself return the generic label. The asset is then treated like a
                // parked one even while moving.
                IsParkedOrOffline = DirectionText == Strings.Direction ? true : false;
                // Converts the heading to the icon's rotation by subtracting 90 degrees: heading
                // 90 gives 0, heading 0 gives -90, heading 270 gives 180.
                AssetDirectionIconRotation = CurrentAssetDetail.Direction - 90;
            }

            // Read from the cached contact at call time. Run this after the contact refresh to
            // reflect a newly assigned driver.
            IsResourceAssigned = CurrentResourceContactInfo != null;
        }

        /// <summary>
        /// Updates the sensor information.
        /// </summary>
        public void UpdateSensorInfo()
        {
            // The repository result may be null, and the null-conditional then keeps sensorDboList
            // null.
            var sensorDboList = _services.SensorRepository.GetItemsForAssetId(AssetId)?.ToList();

            // A fresh collection is assigned rather than the old one being mutated, so the
            // reactive property raises a change. A null result becomes an empty list.
            Sensors = new ObservableCollection<SensorDbo>(sensorDboList ?? new List<SensorDbo>());
        }

        /// <summary>
        /// Updates the asset information.
        /// </summary>
        public void UpdateAssetInfo()
        {
            // The user's metric setting picks the unit for both odometers. Changing the setting
            // needs another call to UpdateAssetInfo.
            AssetOdometerText = AssetHelper.GetOdometerLocalized(CurrentAssetDetail.Odometer, this._services.UserSettings.IsMetric, this.Strings);
            AssetGPSOdometerText = AssetHelper.GetOdometerLocalized(CurrentAssetDetail.GPSOdometer, this._services.UserSettings.IsMetric, this.Strings);
            // Formatted with the current culture and no fixed format.
            AssetOperationHoursText = CurrentAssetDetail.OperatingHours.ToString();
            AssetTypeText = CurrentAssetDetail.TypeDescription;
        }

        /// <summary>
        /// Gets the sensor value text by type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="sensors">The sensors.</param>
        /// <returns></returns>
        private string GetSensorValueTextByType(SensorTypeEnum type, List<SensorDbo> sensors)
        {
            // A null list and a list without a matching sensor both produce the same "not
            // available" text.
            if (sensors == null)
            {
                return Strings.NA;
            }

            // Only the first sensor of the requested type is used. Duplicates of the same type are
            // ignored.
            var sensorModel = sensors.FirstOrDefault(x => x.Type == type);
            // An empty or whitespace-only description counts as missing and falls back to "not
            // available".
            if (!string.IsNullOrWhiteSpace(sensorModel?.SensorValueDescription))
            {
                return sensorModel.SensorValueDescription;
            }

            return Strings.NA;
        }

        /// <summary>
        /// Determines whether this instance can phone call driver the specified driver contact task.
        /// </summary>
        /// <param name="driverContactTask">The driver contact task.</param>
        /// <param name="resourceContactInfo">The resource contact information.</param>
        private bool CanPhoneCallDriver(IDriverContactTask driverContactTask, ResourceContactInfo resourceContactInfo)
        {
            // Passes the contact through unchanged, including null. The driver contact task
            // decides what a missing contact means.
            return driverContactTask.CanPhone(resourceContactInfo);
        }

        /// <summary>
        /// Determines whether this instance can send text driver the specified driver contact task.
        /// </summary>
        /// <param name="driverContactTask">The driver contact task.</param>
        /// <param name="resourceContactInfo">The resource contact information.</param>
        private bool CanSendTextDriver(IDriverContactTask driverContactTask, ResourceContactInfo resourceContactInfo)
        {
            return driverContactTask.CanText(resourceContactInfo);
        }

        /// <summary>
        /// Determines whether this instance can send email driver the specified driver contact task.
        /// </summary>
        /// <param name="driverContactTask">The driver contact task.</param>
        /// <param name="resourceContactInfo">The resource contact information.</param>
        private bool CanSendEmailDriver(IDriverContactTask driverContactTask, ResourceContactInfo resourceContactInfo)
        {
            return driverContactTask.CanEmail(resourceContactInfo);
        }

        /// <summary>
        /// Texts the driver.
        /// </summary>
        /// <param name="driverContactTask">The driver contact task.</param>
        /// <param name="resourceContactInfo">The resource contact information.</param>
        private void SendTextDriver(IDriverContactTask driverContactTask, ResourceContactInfo resourceContactInfo)
        {
            driverContactTask.Text(resourceContactInfo);
        }

        /// <summary>
        /// Phone the call driver.
        /// </summary>
        /// <param name="driverContactTask">The driver contact task.</param>
        /// <param name="resourceContactInfo">The resource contact information.</param>
        private void PhoneCallDriver(IDriverContactTask driverContactTask, ResourceContactInfo resourceContactInfo)
        {
            driverContactTask.Phone(resourceContactInfo);
        }

        /// <summary>
        /// Send email driver.
        /// </summary>
        /// <param name="driverContactTask">The driver contact task.</param>
        /// <param name="resourceContactInfo">The resource contact information.</param>
        private void SendEmailDriver(IDriverContactTask driverContactTask, ResourceContactInfo resourceContactInfo)
        {
            driverContactTask.Email(resourceContactInfo);
        }

        /// <summary>
        /// Prompts the contact error message.
        /// </summary>
        /// <param name="dialogs">The dialogs.</param>
        /// <param name="message">The message.</param>
        private void PromptContactErrorMessage(IUserDialogs dialogs, string message)
        {
            // Only the message is set. Title and button text are left to AlertConfig's defaults.
            var alertConfig = new AlertConfig { Message = message };
            UserDialogsHelper.ShowAlert(dialogs, alertConfig, _appDialogServices);
        }

        /// <summary>
        /// Determines whether [has asset tracker device type] [the specified device identifier].
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>
        ///   <c>true</c> if [has asset tracker device type] [the specified device identifier]; otherwise, <c>false</c>.
        /// </returns>
        private bool HasAssetTrackerDeviceType(int deviceId)
        {
            // Both conditions must hold. With the feature flag off, no device type counts as an
            // asset tracker.
            return UserSettings.IsAssetTrackerFeatureFlagEnabled && _assetTrackerHelper.IsDeviceTypeAssetTracker(deviceId);
        }
    }
}
