/*
 * Mirrors a geocoding response. GoogleGeoCodeClass holds a list of results and a status string.
 * Each Result holds address components, a formatted address and a Geometry, and Geometry wraps a
 * Location that adds ID, Address and TimeStamp to the lat and lng pair.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class GoogleGeoCodeClass
    {
        [DataMember]
        public List<Result> results { get; set; }
        [DataMember]
        public string status { get; set; }
        public GoogleGeoCodeClass()
        {
            // Starting with an empty list lets code that builds this object add or enumerate
            // results without a null check.
            this.results = new List<Result>();
        }
    }

    /// <summary>
    /// One geocoding match, named as in the Google Geocoding JSON.
    /// </summary>
    public class Result
    {
        public List<AddressComponent> address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
    }

    public class AddressComponent
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public List<string> types { get; set; }
    }

    public class Geometry
    {
        public Location location { get; set; }
        public string location_type { get; set; }
        public Geometry()
        {
            // Creates the Location up front, so location is non-null on any Geometry built in
            // code.
            this.location = new Location();
        }
    }

    public class Location
    {
        public Guid ID { get; set; }
        public double lat { get; set; }
        public double lng { get; set; }
        public string Address { get; set; }
        public DateTime TimeStamp { get; set; }
        public Location()
        {
            // Each new Location gets a fresh random ID, so two instances with the same coordinates
            // still differ by ID.
            this.ID = Guid.NewGuid();
        }
    }
}
