// Stand-in for Acr.Settings' CrossSettings: the app's one settings store.
using System;
using System.IO;

namespace Acr.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() =>
            new JsonFileSettings(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Settings.json")));

        /// <summary>A JSON file in the app's data folder, so the values survive a restart.</summary>
        public static ISettings Current => _current.Value;
    }
}
