/*
 * Offers email, phone and SMS contact for a resource, each channel gated by what the device
 * supports and by whether the resource has a usable address or number. Contact shows an action
 * sheet with only the usable channels, or an alert when there are none. Email, Phone and Text act
 * directly without those checks.
 */
using System;
using Acr.UserDialogs;
using ZentaTro.SellaNia.API.Contracts;
using SellaNia.Localization;
using Plugin.Messaging;
using SellaNia.Utils.UtilsHelpers;


namespace SellaNia.ViewTasks.Impl
{
    public class DriverContactTaskImpl : IDriverContactTask
    {
        private readonly IUserDialogs dialogs;
        private readonly IMessaging messaging;
        private readonly ISellaNiaStrings strings;

        private readonly AppDialogServices _appDialogServices;

        public DriverContactTaskImpl(IUserDialogs dialogs,
                                     IMessaging messaging,
                                     ISellaNiaStrings strings,
                                     AppDialogServices appDialogServices)
        {
            this.dialogs = dialogs;
            this.messaging = messaging;
            this.strings = strings;
            _appDialogServices = appDialogServices;
        }

        public bool CanContact(ResourceContactInfo resource)
        {
            // True if any one of the three channels is usable.
            return CanEmail(resource) || CanPhone(resource) || CanText(resource);
        }

        public void Contact(ResourceContactInfo resource)
        {
            // With no usable channel, the user gets the NoContactMethod alert instead of an empty
            // action sheet.
            if (!CanContact(resource))
            {
                UserDialogsHelper.ShowAlert(dialogs, strings.NoContactMethod, _appDialogServices);
                return;
            }

            var config = new ActionSheetConfig();

            if (CanEmail(resource))
                config.Add(strings.EmailCap, () => messaging.EmailMessenger.SendEmail(resource?.EmailAddress));

            if (CanPhone(resource))
                config.Add(strings.Phone, () => messaging.PhoneDialer.MakePhoneCall(resource?.PhoneNumber, (resource?.Description ?? "").Trim()));

            if (CanText(resource))
                config.Add(strings.SmsText, () => messaging.SmsMessenger.SendSms(resource?.PhoneNumber));

            config.SetCancel();
            dialogs.ActionSheet(config);
        }

        public bool CanEmail(ResourceContactInfo resource)
        {
            // The device must support email, the address must not be null or blank, and it must
            // differ from the localized NotAvailable placeholder. A null address becomes "" and so
            // fails the second test.
            return
                messaging.EmailMessenger.CanSendEmail &&
                !(resource?.EmailAddress ?? string.Empty).IsEmpty() &&
                (resource?.EmailAddress ?? strings.NotAvailable) != strings.NotAvailable;
        }

        public bool CanPhone(ResourceContactInfo resource)
        {
            return
                messaging.PhoneDialer.CanMakePhoneCall &&
                !(resource?.PhoneNumber ?? string.Empty).IsEmpty() &&
                (resource?.PhoneNumber ?? strings.NotAvailable) != strings.NotAvailable;
        }

        public bool CanText(ResourceContactInfo resource)
        {
            // Uses the same number checks as CanPhone but asks whether the device can send SMS.
            return
                messaging.SmsMessenger.CanSendSms &&
                !(resource?.PhoneNumber ?? string.Empty).IsEmpty() &&
                (resource?.PhoneNumber ?? strings.NotAvailable) != strings.NotAvailable;
        }

        /// <summary>
        /// Sends without calling CanEmail, so callers should check first.
        /// </summary>
        public void Email(ResourceContactInfo resource)
        {
            messaging.EmailMessenger.SendEmail(resource?.EmailAddress);
        }

        public void Phone(ResourceContactInfo resource)
        {
            messaging.PhoneDialer.MakePhoneCall(resource?.PhoneNumber, (resource?.Description ?? "").Trim());
        }

        public void Text(ResourceContactInfo resource)
        {
            messaging.SmsMessenger.SendSms(resource?.PhoneNumber);
        }
    }
}
