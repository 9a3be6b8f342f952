// Stand-in for the Plugin.Messaging package (not served here). The device can mail, call and
// text, but there is no mail, phone or SMS app on this host to open.
namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new MessagingImplementation();
    }

    public interface IMessaging
    {
        IEmailTask EmailMessenger { get; }
        IPhoneCallTask PhoneDialer { get; }
        ISmsTask SmsMessenger { get; }
    }

    public interface IEmailTask
    {
        bool CanSendEmail { get; }

        /// <summary>Opens a new mail to the address.</summary>
        void SendEmail(string to);
    }

    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }

        /// <summary>Dials the number; name is shown as the callee.</summary>
        void MakePhoneCall(string number, string name = null);
    }

    public interface ISmsTask
    {
        bool CanSendSms { get; }

        /// <summary>Opens a new text message to the number.</summary>
        void SendSms(string recipient);
    }

    class MessagingImplementation : IMessaging, IEmailTask, IPhoneCallTask, ISmsTask
    {
        public IEmailTask EmailMessenger => this;
        public IPhoneCallTask PhoneDialer => this;
        public ISmsTask SmsMessenger => this;

        public bool CanSendEmail => true;
        public bool CanMakePhoneCall => true;
        public bool CanSendSms => true;

        public void SendEmail(string to)
        {
        }

        public void MakePhoneCall(string number, string name = null)
        {
        }

        public void SendSms(string recipient)
        {
        }
    }
}
