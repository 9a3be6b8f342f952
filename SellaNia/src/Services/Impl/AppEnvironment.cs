/*
 * Builds the list of deployment environments the app can target, each a description plus named
 * data-center base URLs. AllEnvironments creates fresh instances from the private factory methods.
 * The two-argument constructor rewrites every URL through OnServer as it copies the list, so
 * SELLANIA_SERVER is read when the list is built. Changing the variable afterwards does not alter
 * instances that already exist.
 */
using System;
using System.Collections.Generic;
using ZENLANIX.Auth.Settings;
using ZentaTro.Services.Authentication.Models;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace SellaNia.Services.Impl
{
    public class AppEnvironment : IAppEnvironment
    {
        /// <summary>
        /// Leaves Description and DataCenters null until they are set.
        /// </summary>
        public AppEnvironment() { }

        public AppEnvironment(string description, List<KeyValuePair<string, string>> dataCenters)
        {
            Description = description;
            // ConvertAll returns a new list, so the caller's list is left as it was, and the keys
            // are kept as given. A null list throws here.
            DataCenters = dataCenters.ConvertAll(dc => new KeyValuePair<string, string>(dc.Key, OnServer(dc.Value)));
        }

        /// <summary>
        /// The server stand-in's address, from the environment variable SELLANIA_SERVER (e.g.
        /// http://127.0.0.1:5080, no trailing slash), or null when it is unset.
        /// </summary>
        public static string Server
        {
            get
            {
                // The variable is read again on every access and nothing is cached.
                var server = Environment.GetEnvironmentVariable("SELLANIA_SERVER");
                return string.IsNullOrEmpty(server) ? null : server.TrimEnd('/');
            }
        }

        /// <summary>
        /// With SELLANIA_SERVER set, a data-center URL https://na.hosting.example becomes
        /// {SELLANIA_SERVER}/na, where the server stand-in serves that data center; unset, the URL
        /// stays as written.
        /// </summary>
        static string OnServer(string url) => Server == null ? url : $"{Server}/{new Uri(url).Host.Split('.')[0]}";

        public string Description { get; set; }
        public List<KeyValuePair<string, string>> DataCenters { get; set; }

        /// <summary>
        /// Four data centers, in this order, with North America first; callers receive them in the
        /// same order.
        /// </summary>
        AppEnvironment Production() =>
            new AppEnvironment("Production", new List<KeyValuePair<string, string>>()
                                {
                                    new KeyValuePair<string, string>("North America", "https://na.hosting.example"),
                                    new KeyValuePair<string, string>("Australia", "https://au.hosting.example"),
                                    new KeyValuePair<string, string>("Europe", "https://eu.hosting.example"),
                                    new KeyValuePair<string, string>("Mexico", "https://mx.hosting.example")
                                });

        AppEnvironment Performance() =>
            new AppEnvironment("Performance", new List<KeyValuePair<string, string>>()
                                {
                                    new KeyValuePair<string, string>("Performance", "https://performance.hosting.example")
                                });

        AppEnvironment Staging() =>
            new AppEnvironment("Staging", new List<KeyValuePair<string, string>>()
                                {
                                    new KeyValuePair<string, string>("Staging","https://staging.hosting.example")
                                });
        AppEnvironment RC() =>
            new AppEnvironment("RC", new List<KeyValuePair<string, string>>()
                                {
                                    new KeyValuePair<string, string>("RC", "https://rc.hosting.example")
                                });
        AppEnvironment Sprint() =>
            new AppEnvironment("Sprint", new List<KeyValuePair<string, string>>()
                                {
                                    new KeyValuePair<string, string>("Sprint", "https://sprint.hosting.example")
                                });

        /// <summary>
        /// Returns Production, Staging, RC and Sprint in that order. Each call builds new objects,
        /// so each call also re-reads SELLANIA_SERVER.
        /// </summary>
        public List<IAppEnvironment> AllEnvironments()
        {
            return new List<IAppEnvironment>
            {
                Production(),
                Staging(),
                RC(),
                Sprint()
            };
        }
    }


}
