/*
 * Takes a place id and its stored record, and builds one contact record from the record's contact
 * name, email and phone. It asks the driver contact task once which of phone, text and email that
 * record supports, and keeps the answers as three enabled flags for the view. The three commands
 * later hand the same record back to that task's Phone, Text or Email method. Each Can and action
 * method is a single call forwarded to the task passed in.
 */
using Acr.UserDialogs;
using SellaNia.Data.DataObjects;
using SellaNia.Services;
using SellaNia.Services.Navigation;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using SellaNia.ViewTasks;
using ZentaTro.SellaNia.API.Contracts;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    /// <summary>
    /// Shows a place's contact details and offers call, text and email actions for that contact.
    /// </summary>
    public class PoiViewModel : CoreViewModel
    {
        /// <summary>
        /// Read only when an error alert is shown, where it is passed to UserDialogsHelper
        /// alongside the dialogs service.
        /// </summary>
        private readonly AppDialogServices _appDialogServices;

        [Reactive] public Guid PoiId { get; set; }
        [Reactive] public PoiDbo CurrentPoiDetail { get; set; }
        [Reactive] public ImageSource CurrentPoiImageSource { get; set; }
        [Reactive] public ResourceContactInfo CurrentResourceContactInfo { get; set; }
        /// <summary>
        /// These three flags drive both the bound controls and the guards inside the commands
        /// below.
        /// </summary>
        [Reactive] public bool IsPhoneEnabled { get; set; }
        [Reactive] public bool IsTextEnabled { get; set; }
        [Reactive] public bool IsEmailEnabled { get; set; }
        [Reactive] public string ResourceContactName { get; set; }

        public ICommand PhoneCommand { get; set; }
        public ICommand TextCommand { get; set; }
        public ICommand EmailCommand { get; set; }

        /// <summary>
        /// currentPoiDetail may be null, because every read of it below uses the null-conditional
        /// operator. In that case all three contact fields become the NotAvailable text.
        /// </summary>
        public PoiViewModel(
          ICoreServices services,
          AppDialogServices appDialogServices,
          Guid poiId,
          PoiDbo currentPoiDetail) : base(services)
        {
            PoiId = poiId;
            CurrentPoiDetail = currentPoiDetail;
            _appDialogServices = appDialogServices;

            // The commands capture this local, so every action uses the task obtained here at
            // construction.
            var driverTask = services.DriverContactTask;
            var dialogs = services.Dialogs;

            // Empty or missing fields are replaced with the NotAvailable text, so the contact info
            // is never built with null strings. The Can* checks below therefore receive that
            // placeholder text, not an empty value.
            this.CurrentResourceContactInfo = new ResourceContactInfo
            {
                Description = string.IsNullOrEmpty(currentPoiDetail?.ContactName) ? Strings.NotAvailable : currentPoiDetail?.ContactName,
                EmailAddress = string.IsNullOrEmpty(currentPoiDetail?.Email) ? Strings.NotAvailable : currentPoiDetail?.Email,
                PhoneNumber = string.IsNullOrEmpty(currentPoiDetail?.Phone) ? Strings.NotAvailable : currentPoiDetail?.Phone
            };

            // Each enabled flag is computed once at construction and is not re-evaluated if
            // CurrentResourceContactInfo changes later.
            IsEmailEnabled = CanSendEmailDriver(driverTask, CurrentResourceContactInfo);
            IsPhoneEnabled = CanPhoneCallDriver(driverTask, CurrentResourceContactInfo);
            IsTextEnabled = CanSendTextDriver(driverTask, CurrentResourceContactInfo);

            // Description is always filled by the code above, so in practice ResourceContactName
            // comes from the else branch.
            if (string.IsNullOrEmpty(CurrentResourceContactInfo.Description))
            {
                ResourceContactName = Strings.NoContactName;
            }
            else
            {
                ResourceContactName = CurrentResourceContactInfo.Description;
            }

            // Each command checks its enabled flag again, so it does nothing even if the bound
            // control still invokes it.
            PhoneCommand = ReactiveCommand.Create(() =>
            {
                // The null check stops a null record from reaching the task if
                // CurrentResourceContactInfo is set to null later through its public setter.
                if (CurrentResourceContactInfo != null && IsPhoneEnabled)
                    PhoneCallDriver(driverTask, CurrentResourceContactInfo);
            });

            TextCommand = ReactiveCommand.Create(() =>
            {
                if (CurrentResourceContactInfo != null && IsTextEnabled)
                    SendTextDriver(driverTask, CurrentResourceContactInfo);
            });

            this.EmailCommand = ReactiveCommand.Create(() =>
            {
                if (CurrentResourceContactInfo != null && IsEmailEnabled)
                    SendEmailDriver(driverTask, CurrentResourceContactInfo);
            });
        }

        /// <summary>
        /// Passes the whole record to CanPhone. Whether the NotAvailable placeholder counts as a
        /// usable number is decided by the task, not here.
        /// </summary>
        private bool CanPhoneCallDriver(
          IDriverContactTask driverContactTask,
          ResourceContactInfo resourceContactInfo)
        {
            return driverContactTask.CanPhone(resourceContactInfo);
        }

        private bool CanSendTextDriver(
          IDriverContactTask driverContactTask,
          ResourceContactInfo resourceContactInfo)
        {
            return driverContactTask.CanText(resourceContactInfo);
        }

        private bool CanSendEmailDriver(
          IDriverContactTask driverContactTask,
          ResourceContactInfo resourceContactInfo)
        {
            return driverContactTask.CanEmail(resourceContactInfo);
        }

        /// <summary>
        /// The action methods return nothing, so this view model gets no result back from a text,
        /// call or email attempt.
        /// </summary>
        private void SendTextDriver(
          IDriverContactTask driverContactTask,
          ResourceContactInfo resourceContactInfo)
        {
            driverContactTask.Text(resourceContactInfo);
        }

        private void PhoneCallDriver(
          IDriverContactTask driverContactTask,
          ResourceContactInfo resourceContactInfo)
        {
            driverContactTask.Phone(resourceContactInfo);
        }

        private void SendEmailDriver(
          IDriverContactTask driverContactTask,
          ResourceContactInfo resourceContactInfo)
        {
            driverContactTask.Email(resourceContactInfo);
        }

        /// <summary>
        /// Builds an alert with only its message set and shows it through UserDialogsHelper,
        /// passing both the given dialogs service and the injected _appDialogServices.
        /// </summary>
        private void PromptContactErrorMessage(
          IUserDialogs dialogs, 
          string message)
        {
            AlertConfig config = new AlertConfig() { Message = message };
            UserDialogsHelper.ShowAlert(dialogs, config, _appDialogServices);
        }
    }
}
