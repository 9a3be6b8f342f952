using System;
using System.Collections.Generic;

namespace ZENLANIX.Auth.Api.Client
{
    /// <summary>
    /// The outcome of one call made to one data center: on success AuthModel is set, on failure
    /// Error holds what the call threw.
    /// </summary>
    public class AuthResponseDetail
    {
        public bool Success { get; set; }

        /// <summary>Key = data-center name, Value = its client.</summary>
        public KeyValuePair<string, AuthClient> DataCenterAuthClient { get; set; }

        public BridgeV9ToV10Class.AuthenticationModel AuthModel { get; set; }

        public Exception Error { get; set; }
    }
}
