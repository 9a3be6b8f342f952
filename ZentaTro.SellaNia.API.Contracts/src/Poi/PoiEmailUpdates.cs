namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// Arrival and departure alert settings; alerts are off by default because IsEmailEnabled
    /// starts false.
    /// </summary>
    public class PoiEmailUpdates
    {
        /// <summary>
        /// Email enabled field.
        /// </summary>
        public bool IsEmailEnabled { get; set; }
        /// <summary>
        /// Arrival Email subject field.
        /// </summary>
        public string ArrivalEmailSubject { get; set; }
        /// <summary>
        /// Arrival Email body field.
        /// </summary>
        public string ArrivalEmailBody { get; set; }
        /// <summary>
        /// Departure Email subject field.
        /// </summary>
        public string DepartureEmailSubject { get; set; }
        /// <summary>
        /// Departure Email body field.
        /// </summary>
        public string DepartureEmailBody { get; set; }
        /// <summary>
        /// Delay field.
        /// </summary>
        public int Delay { get; set; }

        public PoiEmailUpdates()
        {
            ArrivalEmailSubject = string.Empty;
            ArrivalEmailBody = string.Empty;
            DepartureEmailSubject = string.Empty;
            DepartureEmailBody = string.Empty;
            // Default delay of 3; the unit is not defined in this class.
            Delay = 3;
        }
    }
}
