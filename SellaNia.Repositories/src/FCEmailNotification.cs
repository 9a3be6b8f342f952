/*
 * Holds email notification settings: a contact-enabled flag, subject and body text for entry and
 * for exit, and integer restriction and delay values.
 */
namespace SellaNia.Repositories
{
    public class FCEmailNotification
    {
        public bool IsContactEnabled { get; set; }

        public string EnterText { get; set; }

        public string ExitText { get; set; }

        public string EnterSubject { get; set; }

        public string ExitSubject { get; set; }

        public int NotificationRestriction { get; set; }

        public int NotificationDelay { get; set; }

}
}
