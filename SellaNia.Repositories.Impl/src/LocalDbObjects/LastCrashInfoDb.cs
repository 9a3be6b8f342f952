/*
 * Realm-stored record of the context of the last crash; all five values, including the background
 * flag and the timestamp, are kept as strings.
 */
using Realms;

namespace SellaNia.Repositories.Impl.LocalDbObjects
{
    [Preserve(AllMembers = true)]
    public class LastCrashInfoDb : RealmObject
    {
        public string Email { get; set; }

        public string ClientId { get; set; }

        public string IsAppInBackground { get; set; }

        public string Timestamp { get; set; }

        public string Screen { get; set; }
    }
}
