// Stand-in for the Plugin.Messaging package (not served here). There is no mail, phone or SMS app
// here: the device can do all three, and each mail, call or text asked for is recorded in Sent
// instead of opening an app.
using System.Collections.Generic;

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

    /// <summary>One mail, call or text asked for: Kind is "Email", "PhoneCall" or "Sms".</summary>
    public class SentMessage
    {
        internal SentMessage(string kind, string to, string name)
        {
            Kind = kind;
            To = to;
            Name = name;
        }

        public string Kind { get; }
        public string To { get; }
        public string Name { get; }
    }

    public class MessagingImplementation : IMessaging, IEmailTask, IPhoneCallTask, ISmsTask
    {
        readonly List<SentMessage> _sent = new List<SentMessage>();

        /// <summary>What was asked for, oldest first.</summary>
        public IReadOnlyList<SentMessage> Sent
        {
            get
            {
                lock (_sent)
                    return _sent.ToArray();
            }
        }

        public IEmailTask EmailMessenger => this;
        public IPhoneCallTask PhoneDialer => this;
        public ISmsTask SmsMessenger => this;

        public bool CanSendEmail => true;
        public bool CanMakePhoneCall => true;
        public bool CanSendSms => true;

        public void SendEmail(string to) => Record("Email", to, null);
        public void MakePhoneCall(string number, string name = null) => Record("PhoneCall", number, name);
        public void SendSms(string recipient) => Record("Sms", recipient, null);

        void Record(string kind, string to, string name)
        {
            lock (_sent)
                _sent.Add(new SentMessage(kind, to, name));
        }
    }
}
