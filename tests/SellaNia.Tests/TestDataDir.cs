using System;
using System.IO;
using Xunit;

namespace SellaNia.Tests
{
    /// <summary>
    /// Points the app's data folder (SELLANIA_DATA_DIR) at one temp folder for this test run.
    /// Tests that touch stored data call Ensure() first and join the StoredData collection, which
    /// runs them one at a time.
    /// </summary>
    public static class TestDataDir
    {
        public const string Collection = "StoredData";

        static readonly Lazy<string> _dir = new Lazy<string>(() =>
        {
            var dir = Path.Combine(Path.GetTempPath(), "sellania-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("SELLANIA_DATA_DIR", dir);
            return dir;
        });

        public static string Ensure() => _dir.Value;
    }

    [CollectionDefinition(TestDataDir.Collection)]
    public class StoredDataCollection
    {
    }
}
