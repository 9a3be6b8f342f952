/*
 * Declares telemetry calls: tracking named events, logging exceptions with optional string
 * properties (null by default), and reading or storing extra crash information.
 */
using System;
using System.Collections.Generic;

namespace SellaNia.Services.AppCenter
{
	public interface IAppCenter
	{
        void TrackEvent(string name, IDictionary<string, string> properties = null);
        void LogException(Exception exception, IDictionary<string, string> properties = null);
        string GetExtraInfoForCrashes();
        void StoreCrashExtraInfo();
	}
}
