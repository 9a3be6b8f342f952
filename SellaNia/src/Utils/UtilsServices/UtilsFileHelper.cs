/*
 * Reads text and JSON resources embedded in the assembly and turns them into lookup data: a
 * country list, US and Canadian province or state lists, country positions, a tab-separated
 * address table and terms-of-service text. Every reader goes through GetTextFromFile or
 * GetCustomTextFromFile. Both open a manifest resource stream by its dotted resource name and read
 * it to the end. On any exception they log it with the method name and rethrow. GetModelsFromJson
 * then deserializes that text as a JSON array of the requested type.
 */
using ZentaTro.SellaNia.API.Contracts;
using SellaNia.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace SellaNia.Utils.UtilsServices
{
    public static class UtilsFileHelper
    {
        /// <summary>
        /// Embedded resource names are namespace-qualified with dots, so each path below is this
        /// prefix plus the file name.
        /// </summary>
        private static readonly string _basePath = $"SellaNia.Utils.Assets.";
        private static readonly string _countriesFilePath = $"{_basePath}Countries.json";
        private static readonly string _statesUsaFilePath = $"{_basePath}ProvinceStates-USA.json";
        private static readonly string _statesCanFilePath = $"{_basePath}ProvinceStates-CAN.json";
        private static readonly string _addressHelperPath = $"{_basePath}AddressHelper.txt";
        private static readonly string _countriesLocationFilePath = $"{_basePath}CountryCode-latlong.json";

        private static readonly string _termsOfServicesBase = $"{_basePath}TermsOfServiceFiles.";

        public static async Task<Dictionary<string, string>> GetAddressHelperFromFileAsync()
        {
            var result = await GetTextFromFile(_addressHelperPath);

            var addressDictionary = new Dictionary<string, string>();
            
            // Each line must hold a tab followed by a second column of at least three characters,
            // otherwise indexing or Substring throws; only the first three characters are kept, so
            // "X\tABCD" maps X to ABC. A duplicate key makes Add throw.
            foreach (var item in result.Split('\n'))
            {
                var s = item.Split('\t');
                addressDictionary.Add(s[0], s[1].Substring(0, 3));
            }

            return addressDictionary;
        }

        public static async Task<GpsPosition> GetPositionByCountryCode(string countryCode)
        {
            // Only the first two characters are used, lowercased, to match a property name of the
            // JSON object; for example, "USA" is looked up as "us". A code shorter than two
            // characters throws.
            countryCode = countryCode.Substring(0, 2);
            var tempJsonObject = JObject.Parse(await GetCustomTextFromFile<BaseSimpleJsonModel>(_countriesLocationFilePath)).Properties().ToList();
            var lowerCountryCode = countryCode.ToLower();
            var json = tempJsonObject.FirstOrDefault(x => x.Name.Equals(lowerCountryCode))?.Value?.ToString();
            // An unknown code returns null rather than a default position.
            if (json == null || json.IsEmpty())
            {
                return null;
            }

            return JsonConvert.DeserializeObject<GpsPosition>(json.ToString());
        }

        public static async Task<List<BaseSimpleJsonModel>> GetCountriesFromJsonAsync()
        {
            return await GetModelsFromJson<BaseSimpleJsonModel>(_countriesFilePath);
        }

        public static async Task<string> GetCountryCodeAsync(string countryText)
        {
            var countriesModel = await GetModelsFromJson<BaseSimpleJsonModel>(_countriesFilePath);

            // The match is an exact, case-sensitive comparison on the display value; the key is
            // returned, or null when nothing matches.
            var listCountryModel = countriesModel.FirstOrDefault(x => x.Value == countryText);

            return listCountryModel?.Key;
        }

        public static async Task<List<BaseSimpleJsonModel>> GetProvinceStateFromJsonAsync()
        {
            var provinceStateModels = await GetModelsFromJson<BaseSimpleJsonModel>(_statesUsaFilePath);

            // The US and Canadian lists are merged and then sorted by display value, so entries
            // from the two countries interleave.
            provinceStateModels.AddRange(await GetModelsFromJson<BaseSimpleJsonModel>(_statesCanFilePath));

            return provinceStateModels.OrderBy(x => x.Value).ToList();
        }

        public static async Task<List<BaseSimpleJsonModel>> GetCanadaProvinceFromJsonAsync()
        {
            var provinceStateModels = await GetModelsFromJson<BaseSimpleJsonModel>(_statesCanFilePath);

            return provinceStateModels.OrderBy(x => x.Value).ToList();
        }

        public static async Task<List<BaseSimpleJsonModel>> GetUSAStateFromJsonAsync()
        {
            var provinceStateModels = await GetModelsFromJson<BaseSimpleJsonModel>(_statesUsaFilePath);

            return provinceStateModels.OrderBy(x => x.Value).ToList();
        }

        public static List<string> GetValuesFromBaseSimpleModel(List<BaseSimpleJsonModel> baseSimpleJsonModels)
        {
            return baseSimpleJsonModels.Select(item => item.Value).ToList();
        }

        public static string GetTermsOfServices(string fileName)
        {
            // Blocks on .Result, so any failure reaches the caller wrapped in an
            // AggregateException.
            return GetTextFromFile($"{_termsOfServicesBase}{fileName}").Result;
        }

        private static async Task<List<T>> GetModelsFromJson<T>(string filePath)
        {
            var result = await GetCustomTextFromFile<T>(filePath);
            
            return JsonConvert.DeserializeObject<List<T>>(result);
        }
        
        private static async Task<string> GetTextFromFile(string filePath)
        {
            try
            {
                // Looks up resources in this class's own assembly, whereas GetCustomTextFromFile
                // looks them up in the assembly of T.
                var assembly = typeof(UtilsFileHelper).GetTypeInfo().Assembly;
                // If no resource has this name the stream is null, and the StreamReader
                // constructor then throws; that exception is logged and rethrown below.
                var stream = assembly.GetManifestResourceStream(filePath);
                var text = string.Empty;
                using (var reader = new StreamReader(stream))
                {
                    text = await reader.ReadToEndAsync();
                }

                return text;
            }
            catch (Exception ex)
            {
                var options = new Dictionary<string, string> { { "Method", nameof(GetTextFromFile) } };
                ex.LogException(options);
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }

        private static async Task<string> GetCustomTextFromFile<T>(string filePath)
        {
            try
            {
                var text = string.Empty;
                // The resource must be embedded in the same assembly as T, which is why callers
                // pass BaseSimpleJsonModel as T.
                var assembly = typeof(T).GetTypeInfo().Assembly;
                var stream = assembly.GetManifestResourceStream(filePath);
                using (var reader = new StreamReader(stream))
                {
                    text = await reader.ReadToEndAsync();
                }

                return text;
            }
            catch (Exception ex)
            {
                var options = new Dictionary<string, string> { { "Method", nameof(GetCustomTextFromFile) } };
                ex.LogException(options);
                throw;
            }
        }
    }
}
