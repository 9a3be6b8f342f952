/*
 * Wraps an ApplicationModel with a Version string so the two travel together, and checks neither
 * value.
 */
using System.Runtime.Serialization;

namespace ZentaTro.Services.Authentication.Models
{
    public class ApplicationModelContainer
    {
        [DataMember]
        public ApplicationModel ApplicationModel { get; set; }

        [DataMember]
        public string Version { get; set; }
    }
}
