using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SellaNia.Utils.HttpClientCommon
{
    /// <summary>
    /// Reads a service reply's JSON text with Newtonsoft's defaults, off the calling thread, so a
    /// large reply does not hold up the UI.
    /// </summary>
    public static class JsonSerializerUtility
    {
        public static Task<T> DeserializeObject<T>(string json) => Task.Run(() => JsonConvert.DeserializeObject<T>(json));
    }
}
