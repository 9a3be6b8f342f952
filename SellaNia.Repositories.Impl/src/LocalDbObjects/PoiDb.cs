/*
 * Holds one point-of-interest record stored in Realm. It keeps the point's position, address and
 * contact fields, buffer drawing settings, an optional image, and the time of its last server
 * update. Each property is a plain stored value with no logic.
 */
using System;
using Realms;

namespace SellaNia.Repositories.Impl.LocalDbObjects
{
    public class PoiDb : RealmObject
    {
        public string ID { get; set; }

        public string TypeId { get; set; }

        public string Description { get; set; }

        public string TypeDescription { get; set; }

        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public DateTimeOffset LastUpdatedServer { get; set; }

        public string Street { get; set; }

        public string Street2 { get; set; }

        public string City { get; set; }

        public string ProvinceCode { get; set; }

        public string CountryCode { get; set; }

        public string Country { get; set; }

        public string PostalCode { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string ContactName { get; set; }

        public string Title { get; set; }

        public string Unit { get; set; }

        /// <summary>
        /// The buffer size is a whole number, and IsBufferMetric records which unit system that
        /// number uses.
        /// </summary>
        public int Buffer { get; set; }

        public bool IsBufferMetric { get; set; }

        /// <summary>
        /// Keeps the fill colour packed into a single int, because Realm stores it as a plain
        /// integer.
        /// </summary>
        public int BufferFillColorInt { get; set; }

        public int BufferLineWeight { get; set; }

        /// <summary>
        /// Defaults to an empty string rather than null when no image name is set.
        /// </summary>
        public string ImageName { get; set; } = string.Empty;

        /// <summary>
        /// Holds the image bytes inside the record itself.
        /// </summary>
        public byte[] ImageData { get; set; }

        public string FullAddress { get; set; }

        public string ShortAddress { get; set; }

        public string Coordinates { get; set; }

        public string GeoData { get; set; }
    }
}
