// Stand-in for Mono.Android's Android.Content.Context: the app's private data folder is
// $SELLANIA_DATA_DIR when set, else SellaNia under the user's local application data.
using System;
using System.IO;

namespace Android.Content
{
    public abstract class Context
    {
        public Java.IO.File FilesDir
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("SELLANIA_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SellaNia");
                Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }
    }
}
