namespace SellaNia.Repositories
{
    /// <summary>
    /// A postal address as the service takes and gives it: the sign-up form sends the province and
    /// the country code, trip snapshots carry the province and country codes.
    /// </summary>
    public class FCAddress
    {
        public string Street { get; set; }

        public string Street2 { get; set; }

        public string City { get; set; }

        public string Province { get; set; }

        public string ProvinceCode { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }

        public string PostalCode { get; set; }
    }
}
