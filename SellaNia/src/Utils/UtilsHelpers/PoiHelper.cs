/*
 * Converts a POI contract object from the API into its local data object and builds its display
 * strings. ToData copies the fields first, then calls the three text helpers on the new object, so
 * the full address, short address and coordinates text match the copied fields.
 */
using SellaNia.Data.DataObjects;
using ZentaTro.SellaNia.API.Contracts;
using System;

namespace SellaNia.Utils.UtilsHelpers
{
    public static class PoiHelper
    {
        /// <summary>
        /// Converts PoiDto to PoiDbo
        /// </summary>
        /// <param name="poiT"></param>
        public static PoiDbo ToData(this PoiDto poiT)
        {
            PoiDbo poi = new PoiDbo
            {
                ID = poiT.PoiId,
                Description = poiT.Description,
                Latitude = poiT.Latitude,
                Longitude = poiT.Longitude,
                LastUpdatedServer = poiT.LastUpdated,
                Street = poiT.Street,
                Street2 = poiT.Street2,
                City = poiT.City,
                ProvinceCode = poiT.ProvinceCode,
                CountryCode = poiT.CountryCode,
                Country = poiT.County,
                PostalCode = poiT.PostalCode,
                Phone = poiT.Phone,
                Email = poiT.Email,
                ContactName = poiT.ContactName,
                Title = poiT.Title,
                Unit = poiT.Unit,
                ImageName = poiT.ImageName,
                ImageData = poiT.ImageData,
                Buffer = poiT.Buffer,
                IsBufferMetric = poiT.IsBufferMetric,
                BufferFillColorInt = poiT.BufferFillColor,
                BufferLineWeight = poiT.BufferLineWeight,
                TypeDescription = poiT.TypeDescription
            };

            // These calls come after the initializer because each helper reads from the finished
            // data object, not from the contract.
            poi.FullAddress = PoiHelper.GetFullAddress(poi);
            poi.ShortAddress = PoiHelper.GetShortAddress(poi);
            poi.Coordinates = PoiHelper.GetCoordinates(poi);

            return poi;
        }
        /// <summary>
        /// Get poi coordinates text property
        /// </summary>
        public static string GetCoordinates(PoiDbo poi)
        {
            // Latitude comes first, then longitude, joined by a comma and a space.
            return poi.Latitude.ToString() + ", " + poi.Longitude.ToString();
        }
        /// <summary>
        /// Get poi FullAddress text property
        /// </summary>
        public static string GetFullAddress(PoiDbo poi)
        {
            string fullAddress = poi.Street;

            // A separator is added only when both the text so far and the new part are non-blank,
            // so missing parts leave no leading or doubled commas. A null Street with City
            // "Ottawa" and ProvinceCode "ON" gives "Ottawa, ON", and all parts null gives an empty
            // string.
            fullAddress += (!string.IsNullOrWhiteSpace(fullAddress) && !string.IsNullOrWhiteSpace(poi.Street2) ? ", " : string.Empty) + poi.Street2;

            fullAddress += (!string.IsNullOrWhiteSpace(fullAddress) && !string.IsNullOrWhiteSpace(poi.City) ? ", " : string.Empty) + poi.City;

            fullAddress += (!string.IsNullOrWhiteSpace(fullAddress) && !string.IsNullOrWhiteSpace(poi.ProvinceCode) ? ", " : string.Empty) + poi.ProvinceCode;

            fullAddress += (!string.IsNullOrWhiteSpace(fullAddress) && !string.IsNullOrWhiteSpace(poi.CountryCode) ? ", " : string.Empty) + poi.CountryCode;

            return fullAddress;
        }
        /// <summary>
        /// Get poi ShortAddress text property
        /// </summary>
        public static string GetShortAddress(PoiDbo poi)
        {
            // Uses the same separator rule as the full address, so "Ottawa" with a null
            // ProvinceCode gives just "Ottawa".
            return poi.City + (!string.IsNullOrWhiteSpace(poi.City) && !string.IsNullOrWhiteSpace(poi.ProvinceCode) ? ", " : string.Empty) + poi.ProvinceCode;
        }

    }
}
