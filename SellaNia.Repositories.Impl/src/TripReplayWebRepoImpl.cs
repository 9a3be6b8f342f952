/*
 * Reads an asset's trips over a date range and the full detail of one trip from the fleet API,
 * copying each response DTO field by field into the app's trip models, and sends trip type changes
 * back to the server. Every method starts with the base class's client and connectivity checks,
 * then builds a Refit proxy over the SellaNia client with the base RefitSettings. What a caller
 * gets on failure differs by method: null, an empty object or list, a locally made 400 response,
 * or an uncaught exception. Read each method's contract before changing how it fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SellaNia.Repositories;
using SellaNia.Services.Navigation;
using ZentaTro.SellaNia.API.Contracts;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Refit;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Keeps no fields of its own; every call reads the client and Refit settings through the base
    /// repository.
    /// </summary>
    public class TripReplayWebRepoImpl : BaseWebRepository, ITripReplayWebRepo
    {
        /// <summary>
        /// Passes all dependencies on to the base class; nothing is stored here.
        /// </summary>
        public TripReplayWebRepoImpl(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity)
            :base(httpClientProvider, uiAlertService, connectivity)
        {
        }

        /// <summary>
        /// Returns null when offline or there is no client, but an empty details object when the
        /// API gives no trip.
        /// </summary>
        public async Task<AssetTripDetails> GetTripDetailByTripId(Guid tripId)
        {
            // Runs before the empty object is created, so null means the request was never
            // attempted. Callers can tell this apart from an empty details object, which means the
            // API returned no trip.
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet()) return null;

            // Starts empty so that a null result from the API still gives the caller a non-null
            // object, with no trip id, points or snapshots.
            var tripDetail = new AssetTripDetails();
           
            // Built on each call from the client the base class exposes at that moment, so the
            // proxy is never kept between calls.
            var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
            // Request exceptions are not caught here and reach the caller.
            AssetTripResult resultItem = await sellaNiaApi.GetTripDetails(tripId.ToString());

            // When the API returns null, the empty object from above is returned unchanged.
            if (resultItem != null)
            {
                if (resultItem != null)
                {
                    // StartPoint, EndPoint and their addresses are dereferenced without checks; a
                    // trip missing any of them throws.
                    tripDetail = new AssetTripDetails
                    {
                        TripId = resultItem.TripId,
                        AssetId = resultItem.AssetId,
                        AverageSpeed = resultItem.AverageSpeed,
                        BranchTimeZone = resultItem.BranchTimeZone,
                        StartPoint = new ZentaTro.SellaNia.API.Contracts.SnapshotCoreInfo()
                        {
                            SnapshotRefId = resultItem.StartPoint.SnapshotRefId?.ToString(),
                            Address = new AddressDto()
                            {
                                Street = resultItem.StartPoint.Address.Street,
                                City = resultItem.StartPoint.Address.City,
                                ProvinceCode = resultItem.StartPoint.Address.ProvinceCode
                            },
                            LocalTimeStamp = resultItem.StartPoint.LocalTimeStamp
                        },

                        EndPoint = new ZentaTro.SellaNia.API.Contracts.SnapshotCoreInfo()
                        {
                            SnapshotRefId = resultItem.EndPoint.SnapshotRefId?.ToString(),
                            Address = new AddressDto()
                            {
                                Street = resultItem.EndPoint.Address.Street,
                                City = resultItem.EndPoint.Address.City,
                                ProvinceCode = resultItem.EndPoint.Address.ProvinceCode
                            },
                            LocalTimeStamp = resultItem.EndPoint.LocalTimeStamp
                        },

                        FuelEconomy = resultItem.FuelEconomy,
                        MaxSpeed = resultItem.MaxSpeed,
                        TripType = resultItem.TripType,
                        TimeZone = resultItem.TimeZone,
                        TotalDistanceInMeters = resultItem.TotalDistanceInMeters,
                        TotalDurationInSeconds = resultItem.TotalDurationInSeconds,
                        TotalFuelConsumption = resultItem.TotalFuelConsumption,
                        TotalIdlingTimeInSeconds = resultItem.TotalIdlingTimeInSeconds,
                        TotalMovingTimeInSeconds = resultItem.TotalMovingTimeInSeconds
                    };

                    // Snapshots stays unset when the trip has none, rather than becoming an empty
                    // list.
                    if (resultItem.Snapshots != null && resultItem.Snapshots.Count() > 0)
                    {
                        // A fresh list of contract snapshots; the result's own snapshot objects
                        // are not reused.
                        var snapshotsdata = new List<ZentaTro.SellaNia.API.Contracts.Snapshot>();

                        // Keeps the server's order. For example, three snapshots in the result
                        // give three mapped snapshots in the same sequence. A null SnapshotRefId
                        // stays null instead of becoming a string.
                        foreach (var snapshot in resultItem.Snapshots)
                        {
                            // Every snapshot needs an Address and a GPSPosition; a missing one
                            // throws and the whole call fails.
                            var snapshotdata = new ZentaTro.SellaNia.API.Contracts.Snapshot()
                            {
                                Address = new AddressDto()
                                {
                                    Street = snapshot.Address.Street,
                                    Street2 = snapshot.Address.Street2,
                                    City = snapshot.Address.City,
                                    CountryCode = snapshot.Address.CountryCode,
                                    PostalCode = snapshot.Address.PostalCode,
                                    ProvinceCode = snapshot.Address.ProvinceCode
                                },
                                BranchTimeStamp = snapshot.BranchTimeStamp,
                                Direction = snapshot.Direction,
                                Distance = snapshot.Distance,
                                FuelLevel = snapshot.FuelLevel,
                                FuelLevel2 = snapshot.FuelLevel2,
                                GPSPosition = new ZentaTro.SellaNia.API.Contracts.GpsPosition()
                                {
                                    Latitude = snapshot.GPSPosition.Latitude,
                                    Longitude = snapshot.GPSPosition.Longitude
                                },
                                IsAtHomeBase = snapshot.IsAtHomeBase,
                                IsHarshBreakingViolated = snapshot.IsHarshBreakingViolated,
                                IsHarshCorneringViolated = snapshot.IsHarshCorneringViolated,
                                IsInWorkingHours = snapshot.IsInWorkingHours,
                                IsRacingViolated = snapshot.IsRacingViolated,
                                IsRapidAccelerationViolated = snapshot.IsRapidAccelerationViolated,
                                IsSpeedingViolated = snapshot.IsSpeedingViolated,
                                IsValidGPS = snapshot.IsValidGPS,
                                LocalTimeStamp = snapshot.LocalTimeStamp,
                                ReasonCode = snapshot.ReasonCode,
                                SnapshotRefId = snapshot.SnapshotRefId?.ToString(),
                                Speed = snapshot.Speed,
                                SpeedLimit = snapshot.SpeedLimit,
                                TimeStamp = snapshot.TimeStamp
                            };

                            // Each mapped snapshot is added only after all its fields have been
                            // copied.
                            snapshotsdata.Add(snapshotdata);
                        }

                        // Assigned only after the whole loop finishes, replacing the unset
                        // Snapshots of the object built above.
                        tripDetail.Snapshots = snapshotsdata;
                    }
                }
            }

            // The same variable serves both the mapped trip and the no-trip case, so this method
            // never returns null past the connectivity check.
            return tripDetail;
        }

        /// <summary>
        /// Returns null only when offline or there is no client; any later failure gives an empty
        /// list.
        /// </summary>
        public async Task<List<AssetTrip>> GetTrips(Guid assetId, DateTime startDate, DateTime endDate)
        {
            // Null here marks "not attempted"; every path after this line returns a list, which
            // may be empty.
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet()) return null;

            // This empty list is what the failed-status, no-trips and exception paths all return.
            List<AssetTrip> result = new List<AssetTrip>();
            // The API takes the asset id as text, so it is converted once, before the request.
            var assetIdstr = assetId.ToString();
            // The try covers the request, the body read, deserialization and the mapping below, so
            // any of them failing ends in the empty list.
            try
            {
                // Invariant culture keeps the date text independent of the device locale, so the
                // server parses the same format everywhere.
                var start = startDate.ToString(CultureInfo.InvariantCulture);
                // Invariant culture formats as month/day/year followed by a 24-hour time
                // (MM/dd/yyyy HH:mm:ss). The DateTime Kind is not written out, so no offset is
                // sent and the values are not converted to UTC first.
                var end = endDate.ToString(CultureInfo.InvariantCulture);

                // A new proxy is built per call, as in the other methods, so it uses the client
                // current at call time.
                var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
                // Both dates go as strings; where they appear in the request is set by the Refit
                // interface.
                var response = await sellaNiaApi.GetTripsAsync(assetIdstr, start, end);

                // A failed status gives the same empty list as an asset with no trips, so callers
                // cannot distinguish the two from the result alone.
                if (!response.IsSuccessStatusCode) return result;

                // The body is read in full as text before it is deserialized.
                var content = await response.Content.ReadAsStringAsync();
                // A body of the JSON literal null deserializes to null, which the check below
                // turns into the empty list.
                var results = JsonConvert.DeserializeObject<List<AssetTripListItem>>(content);

                //If there is no trips on server, results is null or empty. Then return the empty result
                if (results == null || !results.Any()) return result;

                //Map the result from AssetTripListItem to AssetTrip
                result = results.Select(resultItem => new AssetTrip
                {
                    AssetId = resultItem.AssetId,
                    TripId =  resultItem.TripId,
                    NumberOfCrashes = resultItem.NumberOfCrashes,
                    NumberOfHarshBreakings = resultItem.NumberOfHarshBreakings,
                    NumberOfHarshCornerings = resultItem.NumberOfHarshCornerings,
                    NumberOfRacings = resultItem.NumberOfRacings,
                    NumberOfRapidAccelerations = resultItem.NumberOfRapidAccelerations,
                    NumberOfSpeedings = resultItem.NumberOfSpeedings,

                    AverageSpeed = resultItem.AverageSpeed,
                    BranchTimeZone = resultItem.BranchTimeZone,
                    StartPoint = new ZentaTro.SellaNia.API.Contracts.SnapshotCoreInfo()
                    {
                        Address = new AddressDto()
                        {
                            Street = resultItem.StartPoint.Address.Street,
                            City = resultItem.StartPoint.Address.City,
                            ProvinceCode = resultItem.StartPoint.Address.ProvinceCode
                        },
                        LocalTimeStamp = resultItem.StartPoint.LocalTimeStamp
                    },

                    EndPoint = new ZentaTro.SellaNia.API.Contracts.SnapshotCoreInfo()
                    {
                        Address = new AddressDto()
                        {
                            Street = resultItem.EndPoint.Address.Street,
                            City = resultItem.EndPoint.Address.City,
                            ProvinceCode = resultItem.EndPoint.Address.ProvinceCode
                        },
                        LocalTimeStamp = resultItem.EndPoint.LocalTimeStamp
                    },

                    FuelEconomy = resultItem.FuelEconomy,
                    MaxSpeed = resultItem.MaxSpeed,
                    TripType = resultItem.TripType,
                    TimeZone = resultItem.TimeZone,
                    TotalDistanceInMeters = resultItem.TotalDistanceInMeters,
                    TotalDurationInSeconds = resultItem.TotalDurationInSeconds,
                    TotalFuelConsumption = resultItem.TotalFuelConsumption,
                    TotalIdlingTimeInSeconds = resultItem.TotalIdlingTimeInSeconds,
                    TotalMovingTimeInSeconds = resultItem.TotalMovingTimeInSeconds,
                    FuelConsumptionMultiplierFactor = resultItem.FuelConsumptionMultiplierFactor


                }).ToList();

                // Holds one AssetTrip per server item, in the order the server sent them. Unlike
                // the details call, SnapshotRefId is not copied into the start and end points
                // here, and FuelConsumptionMultiplierFactor is copied only here.
                return result;
            }
            catch (Exception)
            {
                // Mapping errors, such as a missing start point, also land here and
                // give an empty list.
                return result;
            }
        }

        /// <summary>
        /// A locally made 400 response stands in for "not sent" when offline, so callers only check
        /// the status.
        /// </summary>
        public async Task<HttpResponseMessage> ChangeTripTypeAsync(AssetTripTypeChange change)
        {
            // The BadRequest status is set locally, so a caller cannot tell it from a 400 that the
            // server actually sent. The response carries no content.
            var result = new HttpResponseMessage(HttpStatusCode.BadRequest);

            // No request is made on this path; the local response created above is returned as is.
            if (!ExistHttpClient(SellaNiaApiHttpClient) || !HasInternet()) return result;
           
            // The proxy is created only after the checks pass, over the same client they
            // inspected.
            var sellaNiaApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
            // Exceptions from the request are not caught and reach the caller.
            result = await sellaNiaApi.ChangeTripType(change);

            // Whatever status the server sent, success or not, is returned unchanged. The response
            // is not disposed here, so the caller is responsible for it.
            return result;
        }
    }
}
