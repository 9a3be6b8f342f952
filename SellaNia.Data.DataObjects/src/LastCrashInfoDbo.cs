/*
 * Holds details of the most recent crash, with every field, including flag and timestamp, stored
 * as text.
 */
namespace SellaNia.Data.DataObjects
{
    public class LastCrashInfoDbo
    {
        public string Email { get; set; }
        public string ClientId { get; set; }
        public string IsAppInBackground { get; set; }
        public string Timestamp { get; set; }
        public string Screen { get; set; }
    }
}
