/*
 * Converts point-of-interest records with extension methods. ToContract and ToContracts turn
 * database PoiDbo objects into MapItemDetailDbo entries tagged as Poi. ToContacts maps PoiDbo to
 * the PoiDto transfer object, and ToModel maps back. Most fields copy one to one, with four
 * renames: ID↔PoiId, LastUpdatedServer↔LastUpdated, Country↔County,
 * BufferFillColorInt↔BufferFillColor.
 */
using SellaNia.Data.DataObjects;
using ZentaTro.SellaNia.API.Contracts;
using System;
using System.Collections.Generic;

namespace SellaNia.Utils.Converters
{
    public static class PoiConverterHelper
    {
        /// <summary>
        /// Builds a new list in enumeration order. A null sequence or a null element throws.
        /// </summary>
        public static List<MapItemDetailDbo> ToContracts(this IEnumerable<PoiDbo> poiList)
        {
            List<MapItemDetailDbo> contractList = new List<MapItemDetailDbo>();
            foreach (var poi in poiList)
            {
                contractList.Add(ToContract(poi));
            }

            return contractList;
        }
        public static MapItemDetailDbo ToContract(this PoiDbo poi)
        {
            // Only identity, position, image and update time reach the map item. The address and
            // buffer fields are not carried.
            return new MapItemDetailDbo
            {
                ID = poi.ID,
                Description = poi.Description,
                LastKnownLatitude = poi.Latitude,
                LastKnownLongitude = poi.Longitude,
                ImageInfo = poi.ImageName,
                ImageStream = poi.ImageData,
                LastUpdated = poi.LastUpdatedServer,
                MapItemType = (int)MapItemTypeDbo.Poi
            };
        }
        /// <summary>
        /// Produces one PoiDto per element, keeping the order. A null list throws.
        /// </summary>
        public static List<PoiDto> ToContacts(this List<PoiDbo> poiDboList)
        {
            List<PoiDto> list = new List<PoiDto>();

            foreach (PoiDbo poi in poiDboList)
            {
                PoiDto dto = new PoiDto
                {
                    PoiId = poi.ID,
                    Description = poi.Description,
                    TypeDescription = poi.TypeDescription,
                    Longitude = poi.Longitude,
                    Latitude = poi.Latitude,
                    LastUpdated = poi.LastUpdatedServer,
                    Street = poi.Street,
                    Street2 = poi.Street2,
                    City = poi.City,
                    ProvinceCode = poi.ProvinceCode,
                    CountryCode = poi.CountryCode,
                    County = poi.Country,
                    PostalCode = poi.PostalCode,
                    Phone = poi.Phone,
                    Email = poi.Email,
                    ContactName = poi.ContactName,
                    Title = poi.Title,
                    Buffer = poi.Buffer,
                    IsBufferMetric = poi.IsBufferMetric,
                    BufferFillColor = poi.BufferFillColorInt,
                    BufferLineWeight = poi.BufferLineWeight,
                    ImageData = poi.ImageData,
                    ImageName = poi.ImageName,
                };
                list.Add(dto);
            }
            return list;

        }
        /// <summary>
        /// Calls the single-item ToModel overload for each element, keeping the order.
        /// </summary>
        public static List<PoiDbo> ToModel(this List<PoiDto> poiList)
        {
            List<PoiDbo> list = new List<PoiDbo>();
            foreach (PoiDto poi in poiList)
            {
                list.Add(ToModel(poi));

            }
            return list;

        }

        /// <summary>
        /// Reads FullAddress, ShortAddress and GeoData, three properties that ToContacts does not
        /// set on a PoiDto.
        /// </summary>
        public static PoiDbo ToModel(this PoiDto poi)
        {
            PoiDbo dbo = new PoiDbo
            {
                ID = poi.PoiId,
                Description = poi.Description,
                TypeDescription = poi.TypeDescription,
                Longitude = poi.Longitude,
                Latitude = poi.Latitude,
                LastUpdatedServer = poi.LastUpdated,
                Street = poi.Street,
                Street2 = poi.Street2,
                City = poi.City,
                ProvinceCode = poi.ProvinceCode,
                CountryCode = poi.CountryCode,
                Country = poi.County,
                PostalCode = poi.PostalCode,
                Phone = poi.Phone,
                Email = poi.Email,
                ContactName = poi.ContactName,
                Title = poi.Title,
                Buffer = poi.Buffer,
                IsBufferMetric = poi.IsBufferMetric,
                BufferFillColorInt = poi.BufferFillColor,
                BufferLineWeight = poi.BufferLineWeight,
                ImageData = poi.ImageData,
                ImageName = poi.ImageName,
                FullAddress = poi.FullAddress,
                ShortAddress = poi.ShortAddress,
                GeoData = poi.GeoData
            };
            return dbo;
        }
    }
}
